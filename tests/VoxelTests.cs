using System.Collections;
using System.Linq;
using System.Reflection;
using RENNOTIA.BriviRex.GFX.VOcc;
using UnityEngine;
using Xunit;

public class VoxelTests : EngineTest
{
    private const VolumeAxis All = VolumeAxis.PosX | VolumeAxis.NegX | VolumeAxis.PosY | VolumeAxis.NegY | VolumeAxis.PosZ | VolumeAxis.NegZ;

    private static VoxelVolume MakeVolume(VolumeAxis axis)
    {
        var volume = new GameObject("Volume").AddComponent<VoxelVolume>();
        volume.axis = axis;
        volume.voxelSize = Vector3.one;
        return volume;
    }

    // A unit voxel filling grid cell (x, y, z) of a volume whose grid starts at the origin.
    private static Voxel MakeVoxel(VoxelVolume volume, int x, int y, int z, bool visible = false)
    {
        var go = new GameObject("Voxel " + x + y + z);
        go.SetActive(false);
        go.transform.SetParent(volume.transform);
        go.transform.position = new Vector3(x + 0.5f, y + 0.5f, z + 0.5f);
        var voxel = go.AddComponent<Voxel>();
        SerializedFields.Set(voxel, "visible", visible);
        go.SetActive(true);
        return voxel;
    }

    // Side view (x right, y up), one cell deep:   C . .
    //                                              A . B
    // Casting down from the top hits C and B; the empty middle column is passed through, so A,
    // beside it, is opened to the top by the neighbour pass unless it reports Visible.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void DrawGizmos_TopCastClearsHitVoxelsAndPassThroughNeighbours(bool aVisible)
    {
        VoxelVolume volume = MakeVolume(VolumeAxis.PosY);
        Voxel a = MakeVoxel(volume, 0, 0, 0, aVisible), c = MakeVoxel(volume, 0, 1, 0), b = MakeVoxel(volume, 2, 0, 0);

        EngineHost.SendMessage(volume.gameObject, "OnDrawGizmos", null);

        Assert.Equal(new VoxelCoordinate(3, 2, 1), volume.dimensions);
        Assert.Equal(new[] { new VoxelCoordinate(0, 0, 0) }, a.volumeCoordinates);
        Assert.Equal(new[] { new VoxelCoordinate(0, 1, 0) }, c.volumeCoordinates);
        // The top row is y = h - 1: C's cell is reported where it lies.
        Assert.Equal(new[] { new VoxelCoordinate(0, 1, 0), new VoxelCoordinate(2, 0, 0) }, volume.castResultCoords);
        Assert.Equal(All & ~VolumeAxis.PosY, c.occludingAxis);
        Assert.Equal(All & ~VolumeAxis.PosY, b.occludingAxis);
        Assert.Equal(aVisible ? All : All & ~VolumeAxis.PosY, a.occludingAxis);

        // A redraw starts again from fully occluded faces, fresh cells and no ray lines.
        volume.axis = VolumeAxis.None;
        EngineHost.SendMessage(volume.gameObject, "OnDrawGizmos", null);
        Assert.Equal(All, c.occludingAxis);
        Assert.Single(c.volumeCoordinates);
        Assert.Empty((IEnumerable)typeof(VoxelVolume).GetField("castLines", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(volume));
    }

    // On a 2x2x2 grid every cast, from either side, records the cell it scanned.
    [Fact]
    public void DrawGizmos_CastsRecordTheCellTheyScan()
    {
        VoxelVolume volume = MakeVolume(All);
        MakeVoxel(volume, 0, 0, 0);
        MakeVoxel(volume, 1, 1, 1);

        EngineHost.SendMessage(volume.gameObject, "OnDrawGizmos", null);

        Assert.Equal(12, volume.castResults.Count);
        Assert.Equal(volume.castResults.Select(b => new VoxelCoordinate((int)b.min.x, (int)b.min.y, (int)b.min.z)), volume.castResultCoords);
    }

    // Side view:  . A      Casting from -x hits A (passing the empty cell beside it) and B;
    //             B D      from -y, B and D. D's left is covered by B, so it stays occluded there.
    [Fact]
    public void DrawGizmos_EachEnabledAxisCastsFromItsSide()
    {
        VoxelVolume volume = MakeVolume(VolumeAxis.NegX | VolumeAxis.NegY);
        Voxel a = MakeVoxel(volume, 1, 1, 0), b = MakeVoxel(volume, 0, 0, 0), d = MakeVoxel(volume, 1, 0, 0);

        EngineHost.SendMessage(volume.gameObject, "OnDrawGizmos", null);

        Assert.True(volume.castResults.All(r => r.size == Vector3.one));
        Assert.Equal(All & ~VolumeAxis.NegX, a.occludingAxis);
        Assert.Equal(All & ~(VolumeAxis.NegX | VolumeAxis.NegY), b.occludingAxis);
        Assert.Equal(All & ~VolumeAxis.NegY, d.occludingAxis);
    }
}
