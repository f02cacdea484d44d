/*
 * Defines the condition states and an abstract base for condition nodes in the vignette runtime
 * graph. Before the graph starts, each condition resets to Idle and caches its condition-type
 * children. Init then marks it Processing and passes the input down to every cached child
 * recursively. Update forwards each frame to those children, and Successful defers to the first
 * child.
 */
using System.Collections.Generic;
using UnityEngine;
using RENNOTIA.Vignettitor;
using RENNOTIA.Core;
using RENNOTIA.Vignettitor.VignetteData;


//--------------------------------------------------------------------------
// [ STATEGRAPH VIGNETTES VIRTUAL MACHINE ] 
//--------------------------------------------------------------------------
namespace RENNOTIA.StateGraph.Nodes
{
    //--------------------------------------------------------------------------
    // Represents the current state of the condition, ex: processing or not, etc.
    //--------------------------------------------------------------------------
    public enum ConditionState : int
    {
        Idle,
        Processing,
        Success,
        Failure
    }

    public abstract class ConditionRuntime : VignetteRuntimeNode
    {
        protected ConditionRuntime(Vignettitor.VignetteData.VignetteNode node, VignetteRuntimeGraph runtimeGraph)
            : base(node, runtimeGraph)
        { }

        public ConditionState State { get; set; }

        protected List<ConditionRuntime> Conditions { get; private set; }
        protected ConditionRuntime FirstChild => Conditions.SafeGet(0);

        public virtual void Init(object input)
        {
            State = ConditionState.Processing;
            Conditions.ForEach(c => c.Init(input));
        }

        public virtual bool Successful()
        {
            // With no condition child this returns true; otherwise only the first child's result
            // counts and any later children are ignored.
            return FirstChild == null || FirstChild.Successful();
        }

        public override void OnBeforeGraphStart()
        {
            base.OnBeforeGraphStart();
            State = ConditionState.Idle;
            // Conditions stays null until this runs, so Init, Update and FirstChild rely on
            // OnBeforeGraphStart having been called first.
            Conditions = GetAllChildrenOfType<ConditionRuntime>();
        }

        public override void Enter(object input)
        {
            base.Enter(input);
            // Success is set without checking Successful, and the graph then moves on through
            // child 0.
            State = ConditionState.Success;
            SelectChild(0);
        }

        public override void Update()
        {
            base.Update();

            // Only the condition children are updated each frame.
            Conditions.ForEach(c => c.Update());
        }        
    }
}
