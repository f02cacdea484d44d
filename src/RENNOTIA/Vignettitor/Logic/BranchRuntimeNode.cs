/*
 * Base for nodes that choose which child the graph continues to. EvalTargetChild returns a child
 * index, or -1 for no target. Enter transitions to that child or ends the vignette, and Lookahead
 * repeats the same choice without moving.
 */
using UnityEngine;
using RENNOTIA.Vignettitor.VignetteData;

namespace RENNOTIA.Vignettitor.Logic
{
    public abstract class BranchRuntimeNode : VignetteRuntimeNode
    {
        protected BranchRuntimeNode(VignetteNode node, VignetteRuntimeGraph runtimeGraph)
            : base(node, runtimeGraph)
        { }

        /// <summary>
        /// The returned index is used into Source.Children, with -1 meaning no valid child.
        /// </summary>
        protected abstract int EvalTargetChild();

        public override void Enter(object input)
        {
            base.Enter(input);

            // Determine what to do next.
            int target = EvalTargetChild();
            if (target != -1)
            {
                // Transition to next node.
                SelectChild(target);
            }
            else
            {
                // Abort gracefully.
                EndVignette();
            }
        }
        

        public override T Lookahead<T>()
        {
            int target = EvalTargetChild();
            return target != -1 ? LookaheadChild<T>(target) : null;
        }

        private T LookaheadChild<T>(int choice) where T : VignetteNode
        {
            var child = Source.Children[choice];
            // The child's runtime node is found in _runtime by NodeID; a child that doesn't
            // support lookahead for T yields null.
            return child.SupportsLookahead<T>() ? this._runtime[child.NodeID].Lookahead<T>() : null;
        }
     }
}
