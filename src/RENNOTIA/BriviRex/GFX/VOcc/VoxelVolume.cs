/*
 * Builds a grid of cells over a set of Voxel objects in the editor and works out in which of six
 * axis directions each voxel stays hidden, drawing the results as gizmos. Each OnDrawGizmos pass
 * resets every voxel's occludingAxis to all six flags. It grows one box around all voxel bounds
 * and slices it into voxelSize cells. It then records on each voxel the grid coordinates of the
 * cells lying wholly inside it. For each direction set in axis, Cast marches rows of cells inward
 * from one face of the box: the first cell inside a voxel clears that direction from the voxel's
 * flags, and the cells crossed before it are recorded in passThrough. A final pass lets each voxel
 * not marked Visible also lose any direction recorded on a neighbouring cell outside its own
 * footprint. The bounds, counts, origin, passThrough and result lists are shared fields rebuilt
 * each pass, so the Cast context commands use whatever the last gizmo pass left there.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.BriviRex.GFX.VOcc
{
    /// <summary>
    /// All occlusion work runs from OnDrawGizmos and the context-menu commands; AddVoxel and
    /// RemoveVoxel only edit the input list.
    /// </summary>
    public class VoxelVolume : MonoBehaviour
    {
        /// <summary>
        /// Cell counts of the grid along x, y and z, recomputed each gizmo pass; Cast reads them to
        /// turn march steps into grid coordinates, so they must match aggregatedBounds.
        /// </summary>
        private int w;
        private int h;
        private int d;
        /// <summary>
        /// One box enclosing every voxel's Bounds; its min corner anchors the grid, and its corners
        /// are where the marches start.
        /// </summary>
        private Bounds aggregatedBounds;
        /// <summary>
        /// Corner of aggregatedBounds where the latest march started, set by Cast and by the Origin
        /// context commands, and drawn as a sphere when drawRays is on.
        /// </summary>
        private Vector3 origin;

        /// <summary>
        /// Flags choosing which directions are marched and which face planes are drawn; several may
        /// be set at once, and they always run in the order PosX, NegX, PosY, NegY, PosZ, NegZ.
        /// </summary>
        [Header("Debugging")]
        [RENNOTIA.Core.EnumFlags]
        public VolumeAxis axis;
        /// <summary>
        /// When set, each march also draws short rays from the cells it crossed without a hit.
        /// </summary>
        public bool drawRays;
        /// <summary>
        /// When set, testCell is filled magenta and its hit or pass-through results are logged.
        /// </summary>
        public bool drawTestCell;

        /// <summary>
        /// Input of the whole computation; AddVoxel keeps duplicates out, but direct edits to this
        /// public list do not.
        /// </summary>
        public List<Voxel> voxels = new List<Voxel>();
        /// <summary>
        /// Size of one cell along each axis; every component must be non-zero because the grid
        /// counts divide by it.
        /// </summary>
        public Vector3 voxelSize = new Vector3(0.8f, 0.96f, 0.8f);
        /// <summary>
        /// Bounds of hit cells, at most one per ray; castResultCoords holds the matching grid
        /// coordinate at the same index.
        /// </summary>
        public List<Bounds> castResults = new List<Bounds>();
        public List<VoxelCoordinate> castResultCoords = new List<VoxelCoordinate>();

        /// <summary>
        /// Maps each grid coordinate that a march crossed without a hit to the union of the
        /// directions that crossed it; a later hit on that coordinate removes its entry.
        /// </summary>
        private Dictionary<VoxelCoordinate, VolumeAxis> passThrough = new Dictionary<VoxelCoordinate, VolumeAxis>();
        /// <summary>
        /// Rays starting from crossed cells, collected only for drawing.
        /// </summary>
        private List<Ray> castLines = new List<Ray>();
        /// <summary>
        /// Public copy of w, h and d after the last pass.
        /// </summary>
        public VoxelCoordinate dimensions = new VoxelCoordinate(0, 0, 0);

        /// <summary>
        /// Grid coordinate inspected when drawTestCell is set.
        /// </summary>
        public VoxelCoordinate testCell = new VoxelCoordinate(0, 0, 0);
        private static Color COLOR_ONE { get { return new Color(1f, 1f, 1f, 0f); } }

        /// <summary>
        /// Uses List.Contains, so a voxel is kept once and adding it again does nothing.
        /// </summary>
        public void AddVoxel(Voxel v)
        {
            if(!voxels.Contains(v))
            {
                voxels.Add(v);
            }
        }

        /// <summary>
        /// Removes the first matching entry and does nothing if the voxel is absent.
        /// </summary>
        public void RemoveVoxel(Voxel v)
        {
            voxels.Remove(v);
        }

        /// <summary>
        /// Recomputes everything from scratch on each scene-view redraw, and the order of steps
        /// matters: flags and coordinates are reset, the grid pass fills volumeCoordinates, the
        /// marches fill passThrough and clear hit directions, and only then does the neighbour pass
        /// read both.
        /// </summary>
        private void OnDrawGizmos()
        {
            //Reset all occlusion
            foreach (var item in voxels)
            {
                // Every voxel starts each pass occluding in all six directions; after this the
                // pass only removes flags.
                item.occludingAxis = (VolumeAxis.PosX | VolumeAxis.PosY | VolumeAxis.PosZ | VolumeAxis.NegX | VolumeAxis.NegY | VolumeAxis.NegZ);
                // Coordinates are rebuilt below, so entries from an earlier grid size must not
                // remain.
                item.volumeCoordinates.Clear();
            }
            // Cleared so that directions from an earlier pass cannot reach this pass's neighbour
            // step.
            passThrough.Clear();

            //Create a master bounding box
            aggregatedBounds = new Bounds(Vector3.zero, Vector3.zero);
            // The first voxel's bounds seed the box, because encapsulating into the zero box would
            // stretch it to include the world origin. With no voxels the box stays zero, and every
            // count below is 0.
            for(int i = 0; i < voxels.Count; i++)
            {
                var vBounds = voxels[i].Bounds;
                if(i == 0)
                {
                    aggregatedBounds = vBounds;
                    continue;
                }

                aggregatedBounds.Encapsulate(vBounds);
            }

            //Cut the boundary bounding box into a grid of defined sizes
            w = (int)Mathf.Ceil(aggregatedBounds.size.x / voxelSize.x);
            // Counts round up, so the grid can overhang the box on its max side: a box 2.0 wide
            // with voxelSize.x 0.8 gives 2.5, so w is 3 and the grid is 2.4 wide.
            h = (int)Mathf.Ceil(aggregatedBounds.size.y / voxelSize.y);
            d = (int)Mathf.Ceil(aggregatedBounds.size.z / voxelSize.z);
            dimensions = new VoxelCoordinate(w, h, d);

            //Get the lower left back vertex of the bounds and the half size of the grid
            var leftBackBottom = aggregatedBounds.center - (aggregatedBounds.extents);
            // Half the grid's size, not the box's, so fullGridCenter is the grid's own centre and
            // sits off aggregatedBounds.center whenever a count rounded up; in the example above
            // the half width is 1.2 against the box's 1.0.
            var gridSize = Vector3.Scale(voxelSize, new Vector3(w, h, d)) * 0.5f;
            var fullGridCenter = leftBackBottom + gridSize;
            // Cell (i, j, k) starts at the min corner plus voxelSize times (i, j, k), so index 0
            // on each axis touches the box's min face.
            for (int i = 0; i < w; i++)
            {
                for (int j = 0; j < h; j++)
                {
                    for (int k = 0; k < d; k++)
                    {
                        //Calculate the position of the bounding box relative to the lower left back vertex of the master bounding box
                        var offsetPosition = Vector3.Scale(voxelSize, new Vector3(i, j, k));

                        //Draw the cells
                        //As we create the wireframe for each 'voxel' we check to see if it is occupied by a traversable voxel object
                        //provided to us. If so, the cell's grid coordinate is recorded on that voxel.

                        var gridBounds = new Bounds(leftBackBottom + offsetPosition + voxelSize*0.5f, voxelSize);

                        Gizmos.color = Color.white;
                        Voxel vx;
                        // A cell is white when it lies wholly inside one voxel's bounds and dim
                        // grey otherwise; BoundsCheck also returns that voxel.
                        Gizmos.color = BoundsCheck(gridBounds, out vx) ? Gizmos.color : new Color(0.5f, 0.5f, 0.5f, 0.25f);
                        Gizmos.DrawWireCube(gridBounds.center, gridBounds.size);
                        // The recorded coordinates form the voxel's footprint, which the neighbour
                        // pass uses to tell its own cells from its neighbours.
                        if (vx != null)
                        {
                            vx.volumeCoordinates.Add(new VoxelCoordinate(i, j, k));
                        }

                        if(drawTestCell)
                        {
                            if(testCell == new VoxelCoordinate(i, j, k))
                            {
                                Gizmos.color = Color.magenta;
                                Gizmos.DrawCube(gridBounds.center, gridBounds.size);
                            }
                        }
                    }
                }
            }

            //Axis marches
            if ((axis & VolumeAxis.PosX) != 0)
            {
                // Each selected direction draws a flat plane, with zero thickness along its axis,
                // on the matching face of the grid, plus a one-unit line pointing outward; x faces
                // span h by d cells, y faces w by d, and z faces w by h.
                Gizmos.color = Color.red;
                Gizmos.DrawWireCube(fullGridCenter + Vector3.Scale(gridSize, Vector3.right), Vector3.Scale(voxelSize, new Vector3(0f, h, d)));
                Gizmos.DrawLine(fullGridCenter + Vector3.Scale(gridSize, Vector3.right), fullGridCenter + Vector3.Scale(gridSize, Vector3.right) + Vector3.right);
            }
            if ((axis & VolumeAxis.NegX) != 0)
            {
                Gizmos.color = new Color(0f, 1f, 1f, 1f);
                Gizmos.DrawWireCube(fullGridCenter + Vector3.Scale(gridSize, Vector3.left), Vector3.Scale(voxelSize, new Vector3(0f, h, d)));
                Gizmos.DrawLine(fullGridCenter + Vector3.Scale(gridSize, Vector3.left), fullGridCenter + Vector3.Scale(gridSize, Vector3.left) + Vector3.left);
            }
            if ((axis & VolumeAxis.PosY) != 0)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawWireCube(fullGridCenter + Vector3.Scale(gridSize, Vector3.up), Vector3.Scale(voxelSize, new Vector3(w, 0, d)));
                Gizmos.DrawLine(fullGridCenter + Vector3.Scale(gridSize, Vector3.up), fullGridCenter + Vector3.Scale(gridSize, Vector3.up) + Vector3.up);
            }
            if ((axis & VolumeAxis.NegY) != 0)
            {
                Gizmos.color = new Color(1f, 0, 1f, 1f);
                Gizmos.DrawWireCube(fullGridCenter + Vector3.Scale(gridSize, Vector3.down), Vector3.Scale(voxelSize, new Vector3(w, 0, d)));
                Gizmos.DrawLine(fullGridCenter + Vector3.Scale(gridSize, Vector3.down), fullGridCenter + Vector3.Scale(gridSize, Vector3.down) + Vector3.down);
            }
            if ((axis & VolumeAxis.PosZ) != 0)
            {
                Gizmos.color = Color.blue;
                Gizmos.DrawWireCube(fullGridCenter + Vector3.Scale(gridSize, Vector3.forward), Vector3.Scale(voxelSize, new Vector3(w, h, 0)));
                Gizmos.DrawLine(fullGridCenter + Vector3.Scale(gridSize, Vector3.forward), fullGridCenter + Vector3.Scale(gridSize, Vector3.forward) + Vector3.forward);
            }
            if ((axis & VolumeAxis.NegZ) != 0)
            {
                Gizmos.color = new Color(1f, 1f, 0f, 1f);
                Gizmos.DrawWireCube(fullGridCenter + Vector3.Scale(gridSize, Vector3.back), Vector3.Scale(voxelSize, new Vector3(w, h, 0)));
                Gizmos.DrawLine(fullGridCenter + Vector3.Scale(gridSize, Vector3.back), fullGridCenter + Vector3.Scale(gridSize, Vector3.back) + Vector3.back);
            }

            // The hit lists are cleared only here and not between directions, so each direction's
            // draw loop also redraws the hits of directions run before it, in its own colour;
            // castLines is cleared after a direction only when drawRays is set.
            castResults.Clear();
            castResultCoords.Clear();
            castLines.Clear();
            if ((axis & VolumeAxis.PosX) != 0)
            {
                Gizmos.color = new Color(1f, 0, 0, 0.15f);
                CastRight();
                for (int i = 0; i < castResults.Count; i++)
                {
                    // Hit cells are drawn at a quarter of their size inside the full-size grid
                    // wireframe.
                    Gizmos.DrawCube(castResults[i].center, castResults[i].size * 0.25f);
                }
                if (drawRays)
                {
                    Gizmos.color = Color.red;
                    // origin was just set by the preceding Cast call, so the sphere marks the
                    // corner this march started from.
                    Gizmos.DrawSphere(origin, 0.1f);
                    for (int i = 0; i < castLines.Count; i++)
                    {
                        Gizmos.DrawLine(castLines[i].origin, castLines[i].origin + (castLines[i].direction * 0.25f));
                    }
                    castLines.Clear();
                }
            }
            if ((axis & VolumeAxis.NegX) != 0)
            {
                Gizmos.color = new Color(0f, 1f, 1f, 0.15f);
                CastLeft();
                for (int i = 0; i < castResults.Count; i++)
                {
                    Gizmos.DrawCube(castResults[i].center, castResults[i].size * 0.25f);
                }
                if (drawRays)
                {
                    Gizmos.color = new Color(0f, 1f, 1f, 1f);
                    Gizmos.DrawSphere(origin, 0.1f);
                    for (int i = 0; i < castLines.Count; i++)
                    {
                        Gizmos.DrawLine(castLines[i].origin, castLines[i].origin + (castLines[i].direction * 0.25f));
                    }
                    castLines.Clear();
                }
            }
            if ((axis & VolumeAxis.PosY) != 0)
            {
                Gizmos.color = new Color(0f, 1f, 0, 0.15f);
                CastTop();
                for (int i = 0; i < castResults.Count; i++)
                {
                    Gizmos.DrawCube(castResults[i].center, castResults[i].size * 0.25f);
                }
                if (drawRays)
                {
                    Gizmos.color = Color.green;
                    Gizmos.DrawSphere(origin, 0.1f);
                    for (int i = 0; i < castLines.Count; i++)
                    {
                        Gizmos.DrawLine(castLines[i].origin, castLines[i].origin + (castLines[i].direction * 0.25f));
                    }
                    castLines.Clear();
                }
            }
            if ((axis & VolumeAxis.NegY) != 0)
            {
                Gizmos.color = new Color(1f, 0, 1f, 0.15f);
                CastBottom();
                for (int i = 0; i < castResults.Count; i++)
                {
                    Gizmos.DrawCube(castResults[i].center, castResults[i].size * 0.25f);
                }
                if (drawRays)
                {
                    Gizmos.color = new Color(1f, 0, 1f, 1f);
                    Gizmos.DrawSphere(origin, 0.1f);
                    for (int i = 0; i < castLines.Count; i++)
                    {
                        Gizmos.DrawLine(castLines[i].origin, castLines[i].origin + (castLines[i].direction * 0.25f));
                    }
                    castLines.Clear();
                }
            }
            if ((axis & VolumeAxis.PosZ) != 0)
            {
                Gizmos.color = new Color(0f, 0f, 1f, 0.15f);
                CastForward();
                for (int i = 0; i < castResults.Count; i++)
                {
                    Gizmos.DrawCube(castResults[i].center, castResults[i].size * 0.25f);
                }
                if (drawRays)
                {
                    Gizmos.color = Color.blue;
                    Gizmos.DrawSphere(origin, 0.1f);
                    for (int i = 0; i < castLines.Count; i++)
                    {
                        Gizmos.DrawLine(castLines[i].origin, castLines[i].origin + (castLines[i].direction * 0.25f));
                    }
                    castLines.Clear();
                }
            }
            if ((axis & VolumeAxis.NegZ) != 0)
            {
                Gizmos.color = new Color(1f, 1f, 0f, 0.15f);
                CastBack();
                for (int i = 0; i < castResults.Count; i++)
                {
                    Gizmos.DrawCube(castResults[i].center, castResults[i].size * 0.25f);
                }
                if (drawRays)
                {
                    Gizmos.color = new Color(1f, 1f, 0f, 1f);
                    Gizmos.DrawSphere(origin, 0.1f);
                    for (int i = 0; i < castLines.Count; i++)
                    {
                        Gizmos.DrawLine(castLines[i].origin, castLines[i].origin + (castLines[i].direction * 0.25f));
                    }
                    castLines.Clear();
                }
            }

            if(drawTestCell)
            {
                // Reports the directions that crossed the test cell after all marches; there is no
                // log if no march crossed it or if a hit removed its entry.
                if(passThrough.TryGetValue(testCell, out VolumeAxis at))
                {
                    Debug.Log($"{testCell.ToString()} pass through axis: {at}");
                }
            }
            // Neighbour pass; it has to follow the marches because it reads passThrough.
            for (int i = 0; i < voxels.Count; i++)
            {
                // Voxels marked Visible keep the flags the marches left them.
                if (voxels[i].Visible)
                    continue;
                // For each cell in the voxel's footprint, the six face neighbours are checked.
                for (int j = 0; j < voxels[i].volumeCoordinates.Count; j++)
                {
                    var left = new VoxelCoordinate(-1, 0, 0);
                    var right = new VoxelCoordinate(1, 0, 0);
                    var down = new VoxelCoordinate(0, -1, 0);
                    var up = new VoxelCoordinate(0, 1, 0);
                    var back = new VoxelCoordinate(0, 0, -1);
                    var forward = new VoxelCoordinate(0, 0, 1);
                    var thisCoordinate = voxels[i].volumeCoordinates[j];
                    // A neighbour that belongs to the same voxel is skipped; otherwise every
                    // direction a march carried through that neighbour is removed from this voxel.
                    // Example: if PosX and NegZ marches both crossed the cell to the left, the
                    // voxel loses PosX and NegZ.
                    if(!voxels[i].volumeCoordinates.Contains(thisCoordinate + left))
                    {
                        if(passThrough.TryGetValue(thisCoordinate + left, out VolumeAxis axis))
                        {
                            if(axis != VolumeAxis.None)
                            {
                                voxels[i].occludingAxis = voxels[i].occludingAxis & ~(axis);
                                Debug.Log($"[{(thisCoordinate + left).ToString()}] passthrough is '{axis}'", voxels[i]);
                            }
                        }
                    }
                    if(!voxels[i].volumeCoordinates.Contains(thisCoordinate + right))
                    {
                        if(passThrough.TryGetValue(thisCoordinate + right, out VolumeAxis axis))
                        {
                            if(axis != VolumeAxis.None)
                            {
                                voxels[i].occludingAxis = voxels[i].occludingAxis & ~(axis);
                                Debug.Log($"[{(thisCoordinate + right).ToString()}] passthrough is '{axis}'", voxels[i]);
                            }
                        }
                    }
                    if(!voxels[i].volumeCoordinates.Contains(thisCoordinate + up))
                    {
                        if(passThrough.TryGetValue(thisCoordinate + up, out VolumeAxis axis))
                        {
                            if(axis != VolumeAxis.None)
                            {
                                voxels[i].occludingAxis = voxels[i].occludingAxis & ~(axis);
                                Debug.Log($"[{(thisCoordinate + up).ToString()}] passthrough is '{axis}'", voxels[i]);
                            }
                        }
                    }
                    if(!voxels[i].volumeCoordinates.Contains(thisCoordinate + down))
                    {
                        if(passThrough.TryGetValue(thisCoordinate + down, out VolumeAxis axis))
                        {
                            if(axis != VolumeAxis.None)
                            {
                                voxels[i].occludingAxis = voxels[i].occludingAxis & ~(axis);
                                Debug.Log($"[{(thisCoordinate + down).ToString()}] passthrough is '{axis}'", voxels[i]);
                            }
                        }
                    }
                    if(!voxels[i].volumeCoordinates.Contains(thisCoordinate + forward))
                    {
                        if(passThrough.TryGetValue(thisCoordinate + forward, out VolumeAxis axis))
                        {
                            if(axis != VolumeAxis.None)
                            {
                                voxels[i].occludingAxis = voxels[i].occludingAxis & ~(axis);
                                Debug.Log($"[{(thisCoordinate + forward).ToString()}] passthrough is '{axis}'", voxels[i]);
                            }
                        }
                    }
                    if(!voxels[i].volumeCoordinates.Contains(thisCoordinate + back))
                    {
                        if(passThrough.TryGetValue(thisCoordinate + back, out VolumeAxis axis))
                        {
                            if(axis != VolumeAxis.None)
                            {
                                voxels[i].occludingAxis = voxels[i].occludingAxis & ~(axis);
                                Debug.Log($"[{(thisCoordinate + back).ToString()}] passthrough is '{axis}'", voxels[i]);
                            }
                        }
                    }
                }
            }
        }

        [ContextMenu("Origin Top-Right-Front")]
        private void OriginTRF()
        {
            //This gets the top right front vertex of the bounds. The use of the center and extents rather than size or min/max is due to rotation from detecting only set points, aggregated bounds.
            origin = aggregatedBounds.center + (Vector3.Scale(aggregatedBounds.extents, Vector3.right + Vector3.up + Vector3.forward));
        }

        /// <summary>
        /// Like OriginTRF, each of these commands picks a corner from the signs of its direction
        /// sum: left + up + forward is (-1, 1, 1), giving (min.x, max.y, max.z). Cast overwrites
        /// origin with its own start corner.
        /// </summary>
        [ContextMenu("Origin Top-Left-Front")]
        private void OriginTLF()
        {
            origin = aggregatedBounds.center + (Vector3.Scale(aggregatedBounds.extents, Vector3.left + Vector3.up + Vector3.forward));
        }

        [ContextMenu("Origin Top-Right-Back")]
        private void OriginTRB()
        {
            origin = aggregatedBounds.center + (Vector3.Scale(aggregatedBounds.extents, Vector3.right + Vector3.up + Vector3.back));
        }

        [ContextMenu("Origin Top-Left-Back")]
        private void OriginTLB()
        {
            origin = aggregatedBounds.center + (Vector3.Scale(aggregatedBounds.extents, Vector3.left + Vector3.up + Vector3.back));
        }

        [ContextMenu("Origin Bottom-Right-Front")]
        private void OriginBRF()
        {
            origin = aggregatedBounds.center + (Vector3.Scale(aggregatedBounds.extents, Vector3.right + Vector3.down + Vector3.forward));
        }

        [ContextMenu("Origin Bottom-Left-Front")]
        private void OriginBLF()
        {
            origin = aggregatedBounds.center + (Vector3.Scale(aggregatedBounds.extents, Vector3.left + Vector3.down + Vector3.forward));
        }

        [ContextMenu("Origin Bottom-Right-Back")]
        private void OriginBRB()
        {
            origin = aggregatedBounds.center + (Vector3.Scale(aggregatedBounds.extents, Vector3.right + Vector3.down + Vector3.back));
        }

        [ContextMenu("Origin Bottom-Left-Back")]
        private void OriginBLB()
        {
            origin = aggregatedBounds.center + (Vector3.Scale(aggregatedBounds.extents, Vector3.left + Vector3.down + Vector3.back));
        }

        /// <summary>
        /// Zeroes the counts and restores all six flags on every voxel; volumeCoordinates and
        /// passThrough are left as they are, and the next gizmo pass rebuilds all of them.
        /// </summary>
        [ContextMenu("Clear Occlusion Data")]
        private void ClearOcclusionData()
        {
            w = h = d = 0;
            foreach (var item in voxels)
            {
                item.occludingAxis = (VolumeAxis.PosX | VolumeAxis.PosY | VolumeAxis.PosZ | VolumeAxis.NegX | VolumeAxis.NegY | VolumeAxis.NegZ);
            }
        }

        /// <summary>
        /// Starts at the max corner and steps toward smaller x, y and z, so n = 0 is the cell at
        /// the max-z face and rays travel along -z; the grid coordinates are mirrored to match, so
        /// step i on x is column w - 1 - i. A hit clears PosZ.
        /// </summary>
        [ContextMenu("Cast Forward")]
        private void CastForward()
        {
            // front  [Vector3.forward]    (-x, -y, -z) :: (right, up, forward)
            // for x -> width, for y -> height, for z -> depth, width [x], height [y], depth [z] :: set pixels left -> right, bottom -> top, etc.

            Cast(new Vector3(-1, -1, -1), new Vector3(-1, -1, -1), Vector3.right + Vector3.up + Vector3.forward, w, h, d, VolumeAxis.PosZ);
        }

        /// <summary>
        /// Starts at (max.x, max.y, min.z) and steps down in x and y and up in z, so rays enter
        /// through the min-z face and n is the z coordinate itself; a hit clears NegZ.
        /// </summary>
        [ContextMenu("Cast Back")]
        private void CastBack()
        {
            // back	  [Vector3.back]     (-x, -y, z) :: (right, up, back)
            // for x -> width, for y -> height, for z -> depth, width [x], height [y], depth [z] :: set pixels left -> right, bottom -> top, etc.

            Cast(new Vector3(-1, -1, 1), new Vector3(-1, -1, 0), Vector3.right + Vector3.up + Vector3.back, w, h, d, VolumeAxis.NegZ);
        }

        /// <summary>
        /// Passes d and w swapped so that the outer loop runs over z and the march runs over x; it
        /// starts at (max.x, max.y, min.z) and marches toward -x from the max-x face, and a hit
        /// clears PosX.
        /// </summary>
        [ContextMenu("Cast Right")]
        private void CastRight()
        {
            // right  [Vector3.right]   (z, -y, -x) :: (back, up, right)
            // for x -> depth, for y -> height, for z -> width, depth [x], height [y], width [z] :: set pixels left -> right, bottom -> top, etc.

            Cast(new Vector3(-1, -1, 1), new Vector3(-1, -1, 0), Vector3.right + Vector3.up + Vector3.back, d, h, w, VolumeAxis.PosX);
        }

        /// <summary>
        /// Starts at (min.x, max.y, min.z) and marches toward +x from the min-x face; the zero x
        /// offset keeps the cells on the positive side of the start corner.
        /// </summary>
        [ContextMenu("Cast Left")]
        private void CastLeft()
        {
            // left   [Vector3.left]    (z, -y, x) :: (back, up, left)
            // for x -> depth, for y -> height, for z -> width, depth [x], height [y], width [z] :: set pixels left -> right, bottom -> top, etc.

            Cast(new Vector3(1, -1, 1), new Vector3(0, -1, 0), Vector3.left + Vector3.up + Vector3.back, d, h, w, VolumeAxis.NegX);
        }

        /// <summary>
        /// Swaps h and d so that the march runs down y from the max-y face, starting at (min.x,
        /// max.y, max.z), with rows stepping toward smaller z.
        /// </summary>
        [ContextMenu("Cast Top")]
        private void CastTop()
        {
            // top    [Vector3.up]      (x, y, -z) :: (left, up, forward)
            // for x -> width, for y -> depth, for z -> height, width [x], depth [y], height [z] :: set pixels left -> right, bottom -> top, etc.

            Cast(new Vector3(1, -1, -1), new Vector3(0, -1, -1), Vector3.left + Vector3.up + Vector3.forward, w, d, h, VolumeAxis.PosY);
        }

        /// <summary>
        /// Starts at (min.x, min.y, max.z) and marches up y from the min-y face; a hit clears NegY.
        /// </summary>
        [ContextMenu("Cast Bottom")]
        private void CastBottom()
        {
            // bottom [Vector3.down]    (x, y, -z) :: (left, down, forward)
            // for x -> width, for y -> depth, for z -> height, width [x], depth [y], height [z] :: set pixels left -> right, bottom -> top, etc.

            Cast(new Vector3(1, 1, -1), new Vector3(0, 0, -1), Vector3.left + Vector3.down + Vector3.forward, w, d, h, VolumeAxis.NegY);
        }

        /// <summary>
        /// Marches width by height rays of up to depth cells each from one corner of
        /// aggregatedBounds. A ray stops at the first cell wholly inside a voxel: the cell goes
        /// into the result lists, the direction is cleared from that voxel's flags, and the
        /// coordinate's passThrough entry is dropped. Every cell crossed before the hit adds the
        /// direction to its passThrough entry. w, h, d and aggregatedBounds come from the last
        /// gizmo pass, so before any pass the counts are 0 and nothing is marched.
        /// </summary>
        private void Cast(Vector3 orientation, Vector3 offset, Vector3 originVertex, int width, int height, int depth, VolumeAxis axis)
        {
            VoxelCoordinate iCoord = new VoxelCoordinate();
            // offset is -1 on each component where orientation is -1 and 0 elsewhere; the centre
            // formula below relies on this pairing.
            var voxelPositionOffset = Vector3.Scale(voxelSize, offset);
            // Overwrites the origin field; the drawing code reads it right after this call.
            origin = aggregatedBounds.center + (Vector3.Scale(aggregatedBounds.extents, originVertex));
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    var n = 0;
                    bool continuePass = true;
                    // Clearing continuePass ends the ray after its first hit, so each ray gives at
                    // most one hit and the cells behind it are never visited.
                    for (; n < depth && continuePass; n++)
                    {
                        Vector3 position = Vector3.zero;
                        // Turns the loop indices into a world step (position) and a grid
                        // coordinate (iCoord) for this direction; a coordinate is mirrored
                        // wherever the march runs from a max face, so for PosX step n = 0 is grid
                        // column w - 1.
                        switch (axis)
                        {
                            case VolumeAxis.PosX:
                                position = new Vector3(n, j, i);
                                iCoord = new VoxelCoordinate(w - 1 - n, h - 1 - j, i);
                                break;
                            case VolumeAxis.NegX:
                                position = new Vector3(n, j, i);
                                iCoord = new VoxelCoordinate(n, h - 1 - j, i);
                                break;
                            case VolumeAxis.PosY:
                                position = new Vector3(i, n, j);
                                // For the top cast, y and z are mirrored, so n = 0 maps to the top
                                // row, h - 1.
                                iCoord = new VoxelCoordinate(i, h - 1 - n, d - 1 - j);//Reversed as we trace from top to bottom
                                break;
                            case VolumeAxis.NegY:
                                position = new Vector3(i, n, j);
                                iCoord = new VoxelCoordinate(i, n, d - 1 - j);
                                break;
                            case VolumeAxis.PosZ:
                                position = new Vector3(i, j, n);
                                iCoord = new VoxelCoordinate(w - 1 - i, h - 1 - j, d - 1 - n);
                                break;
                            case VolumeAxis.NegZ:
                                position = new Vector3(i, j, n);
                                iCoord = new VoxelCoordinate(w - 1 - i, h - 1 - j, n);
                                break;
                        }
                        position = Vector3.Scale(position, orientation);
                        position = Vector3.Scale(position, voxelSize);
                        // With orientation o and offset f, the centre on each axis is corner + o *
                        // (step + 0.5) * voxelSize; for x with o = -1, step 2 and voxelSize.x 0.8
                        // that is corner - 2.0. These cells line up with the grid only when the
                        // box is a whole number of cells wide: in the 2.0-wide example, the first
                        // x cell from the max face spans 1.2 to 2.0 from min, while grid column 2
                        // spans 1.6 to 2.4.
                        var scanBounds = new Bounds(origin + position + voxelPositionOffset + (voxelSize * 0.5f), voxelSize);

                        Debug.Log(iCoord.ToString());
                        if (BoundsCheck(scanBounds, out Voxel voxel))
                        {
                            if (drawTestCell)
                            {
                                if (iCoord == testCell)
                                {
                                    Debug.Log($"On axis '{axis}' march, coordinate [{iCoord}] encapsulates.");
                                }
                            }
                            castResults.Add(scanBounds);
                            castResultCoords.Add(iCoord);
                            // Only this direction's bit is cleared; the voxel's other directions
                            // stay as they are.
                            voxel.occludingAxis = voxel.occludingAxis & ~(axis);
                            // A hit drops the coordinate's whole entry, including directions added
                            // by earlier marches, so the march order in OnDrawGizmos can change
                            // what the neighbour pass sees.
                            passThrough.Remove(iCoord);
                            continuePass = false;
                        }
                        else
                        {
                            if (drawTestCell)
                            {
                                if (iCoord == testCell)
                                {
                                    Debug.Log($"On axis '{axis}' march, coordinate [{iCoord}] passed through.");
                                }
                            }
                            // Entries accumulate: a cell crossed by PosX and later by NegZ holds
                            // PosX | NegZ.
                            if (passThrough.TryGetValue(iCoord, out VolumeAxis vAxis))
                            {
                                passThrough[iCoord] = passThrough[iCoord] | axis;
                            }
                            else
                            {
                                passThrough.Add(iCoord, axis);
                            }
                            castLines.Add(new Ray(scanBounds.center, DirectionFromAxis(axis)));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps one direction flag to its unit vector; None or a combination of flags falls through
        /// to zero, and Cast only passes single flags.
        /// </summary>
        private static Vector3 DirectionFromAxis(VolumeAxis axis)
        {
            switch (axis)
            {
                case VolumeAxis.PosX:
                    return Vector3.right;
                case VolumeAxis.NegX:
                    return Vector3.left;
                case VolumeAxis.PosY:
                    return Vector3.up;
                case VolumeAxis.NegY:
                    return Vector3.down;
                case VolumeAxis.PosZ:
                    return Vector3.forward;
                case VolumeAxis.NegZ:
                    return Vector3.back;
            }
            return Vector3.zero;
        }

        /// <summary>
        /// Returns the first voxel, in list order, whose bounds contain the cell shrunk by 0.01 in
        /// size (0.005 per face). The test encapsulates the shrunk cell into a copy of the voxel's
        /// bounds and checks that the size did not grow; Unity's Vector3 equality is approximate,
        /// so tiny float growth still passes. Thanks to the shrink, a cell whose faces lie on the
        /// voxel's faces counts as inside. A cell split between two touching voxels fits neither
        /// and is reported empty.
        /// </summary>
        private bool BoundsCheck(Bounds cell, out Voxel voxel)
        {
            for (int i = 0; i < voxels.Count; i++)
            {
                var b = voxels[i].Bounds;
                var vBounds = new Bounds(b.center, b.size);
                var cBounds = new Bounds(cell.center, cell.size);
                cBounds.Expand(-0.01f);

                vBounds.Encapsulate(cBounds);

                if (vBounds.size == b.size)
                {
                    voxel = voxels[i];
                    return true;
                }
            }
            voxel = null;
            return false;
        }
    }
}
