/*
 * Tests for a node graph runtime. Nodes are created as ScriptableObject instances with sequential
 * IDs and wired into condition trees under transition nodes, or into bool and int branch nodes. A
 * VignetteRuntimeGraph is then driven with Start and Update, and each test asserts which node's
 * Source is current. The two small branch subclasses read their conditional value from a public
 * field, and each tags a static Generate method with an attribute naming FlagBranch or
 * ValueBranch. Other tests check condition states, view colours and connection labels, validation
 * text, child-count exceptions, and how branch expressions evaluate and print.
 */
using System.Collections.Generic;
using System.Linq;
using RENNOTIA.StateGraph.Nodes;
using RENNOTIA.Vignettitor.Logic;
using RENNOTIA.Vignettitor.NodeViews;
using RENNOTIA.Vignettitor.Runtime;
using RENNOTIA.Vignettitor.VignetteData;
using UnityEngine;
using Xunit;

// The smallest concrete branches a graph's user writes (node + runtime + generator).
public class FlagBranch : BranchBoolNode
{
    /// <summary>
    /// EvalConditional reads this field through the runtime's reference to the node, so a value set
    /// after the graph is built is still the one evaluated.
    /// </summary>
    public bool Flag;

    class Runtime : BranchBoolRuntimeNode
    {
        readonly FlagBranch _node;
        public Runtime(FlagBranch node, VignetteRuntimeGraph graph) : base(node, graph) { _node = node; }
        protected override bool EvalConditional() => _node.Flag;

        /// <summary>
        /// The attribute names the delegate type and FlagBranch. The method casts its node argument
        /// to FlagBranch, so it expects only FlagBranch nodes.
        /// </summary>
        [VignetteGenerator(typeof(VignetteGeneratorDelegate), typeof(FlagBranch))]
        static VignetteRuntimeNode Generate(VignetteNode node, VignetteRuntimeGraph graph) => new Runtime((FlagBranch)node, graph);
    }
}

public class ValueBranch : BranchIntNode
{
    public int Value;
    /// <summary>
    /// Replaces the protected _checks array wholesale. The tests below pair n checks with either n
    /// children or n + 1 children, where the extra child is the default.
    /// </summary>
    public void SetChecks(params BranchIntExpression[] checks) => _checks = checks;

    class Runtime : BranchIntRuntimeNode
    {
        readonly ValueBranch _node;
        public Runtime(ValueBranch node, VignetteRuntimeGraph graph) : base(node, graph) { _node = node; }
        protected override int EvalConditional() => _node.Value;

        [VignetteGenerator(typeof(VignetteGeneratorDelegate), typeof(ValueBranch))]
        static VignetteRuntimeNode Generate(VignetteNode node, VignetteRuntimeGraph graph) => new Runtime((ValueBranch)node, graph);
    }
}

public class GraphTests : EngineTest
{
    /// <summary>
    /// Pre-incremented in Add, so the first node gets ID 1 and _id always equals the ID of the most
    /// recently added node, which the "lonely" validation message relies on.
    /// </summary>
    int _id;
    /// <summary>
    /// Looks up nodes by test name. Re-adding a name overwrites the earlier entry, as the loop in
    /// ConditionsFollowTheirOwnOutputSlot does for "T", "fa" and "any".
    /// </summary>
    readonly Dictionary<string, VignetteNode> _n = new Dictionary<string, VignetteNode>();

    T Add<T>(string name, params VignetteNode[] children) where T : VignetteNode
    {
        var node = ScriptableObject.CreateInstance<T>();
        (node.name, node.NodeID, node.Children, _n[name]) = (name, ++_id, children, node);
        return node;
    }

    BooleanCondition Bool(string name, bool value, VignetteNode child)
    {
        var node = Add<BooleanCondition>(name, child);
        node.Bool = value;
        return node;
    }

    /// <summary>
    /// Secondary defaults to 0. In the theory data only the Between styles give it a value.
    /// </summary>
    static BranchIntExpression Check(CompareStyle style, int primary, int secondary = 0) =>
        new BranchIntExpression { Style = style, Primary = primary, Secondary = secondary };

    // T waits on: b0 -> A, Invert(Any(bInv, off)) -> B, All(x, y) -> C, Any(p, q) -> D, FirstAvailable(Invert(bF) -> E, s -> F);
    // D and G lead to each other (back, again).
    VignetteRuntimeGraph StartStateGraph()
    {
        var t = Add<TransitionNode>("T");
        // Array initializer elements are built left to right, so "B", "C" and "D" already exist in
        // _n when the second condition of each pair reuses them.
        t.Children = new VignetteNode[]
        {
            Bool("b0", false, Add<TransitionNode>("A")),
            Add<InvertCondition>("inv", Add<AnyCondition>("anyInv", Bool("bInv", true, Add<TransitionNode>("B")), Bool("off", false, _n["B"]))),
            Add<AllCondition>("all", Bool("x", true, Add<TransitionNode>("C")), Bool("y", false, _n["C"])),
            Add<AnyCondition>("any", Bool("p", false, Add<TransitionNode>("D", Bool("back", true, Add<TransitionNode>("G")))), Bool("q", false, _n["D"])),
            Add<FirstAvailableCondition>("fa", Add<InvertCondition>("invF", Bool("bF", true, Add<TransitionNode>("E"))),
                Bool("s", false, Add<TransitionNode>("F"))),
        };
        // Set after D exists, which closes the loop D -> back -> G -> again -> D.
        _n["G"].Children = new VignetteNode[] { Bool("again", true, _n["D"]) };
        // Start is called here, so every test begins with T as the current node and no Update yet
        // run.
        var graph = new VignetteRuntimeGraph(t);
        graph.Start();
        return graph;
    }

    /// <summary>
    /// Casts the graph entry for the node's ID to ConditionRuntime, so the name must belong to a
    /// condition node.
    /// </summary>
    ConditionState State(VignetteRuntimeGraph graph, string name) => ((ConditionRuntime)graph[_n[name].NodeID]).State;
    /// <summary>
    /// Passing a null graph gives the view's colour with no run state; the colour test expects grey
    /// for this.
    /// </summary>
    Color ViewColor(string name, VignetteRuntimeGraph graph) => VignetteNodeView.Create(_n[name], graph).BoxColor;

    [Theory]
    [InlineData("b0", "A", 3)]
    [InlineData("bInv", "B", 3)]
    [InlineData("bInv", "B", 0)]
    [InlineData("y", "C", 0)]
    [InlineData("q", "D", 3)]
    [InlineData("s", "F", 3)]
    [InlineData("bF", "E", 3)]
    public void TransitionWaitsUntilAConditionSucceedsAndFollowsIt(string flip, string target, int waitFrames)
    {
        // With the starting values no condition succeeds. Flipping "bInv" to false makes Any(bInv,
        // off) false, so its inversion succeeds and leads to B. Flipping "y" to true completes
        // All(x, y) and leads to C. Flipping "bF" to false makes Invert(bF) succeed, so
        // FirstAvailable leads to E.
        var graph = StartStateGraph();
        for (int i = 0; i < waitFrames; i++) graph.Update();
        // Any number of idle updates, including none, leaves T current.
        Assert.Same(_n["T"], graph.Current.Source);

        var condition = (BooleanCondition)_n[flip];
        // The node asset is changed after Start, and the next Update sees the change.
        condition.Bool = !condition.Bool;
        graph.Update();
        Assert.Same(_n[target], graph.Current.Source);
    }

    [Fact]
    public void ConditionStatesAndViewColoursFollowTheRun()
    {
        var graph = StartStateGraph();
        // Between Start and the first Update, each listed condition reports Processing.
        Assert.All(new[] { "b0", "inv", "all", "any", "p", "fa", "invF", "s" }, c => Assert.Equal(ConditionState.Processing, State(graph, c)));
        // Expected colours, in order: a running All is yellow, the same node with no graph is
        // grey, b0 is red, x is green, and the transition T is purple.
        Assert.Equal(new Color[] { Color.yellow, new Color32(189, 195, 199, 255), Color.red, Color.green, new Color32(155, 89, 182, 255) },
            new[] { ViewColor("all", graph), ViewColor("all", null), ViewColor("b0", graph), ViewColor("x", graph), ViewColor("T", graph) });

        // One Update resolves the leaves. invF fails because bF is true and inverted, p fails
        // because it is false, and x succeeds. y is still expected to be Processing.
        graph.Update();
        Assert.Equal(new[] { ConditionState.Failure, ConditionState.Failure, ConditionState.Success, ConditionState.Processing },
            new[] { State(graph, "invF"), State(graph, "p"), State(graph, "x"), State(graph, "y") });
        Assert.Equal(Color.red, ViewColor("invF", graph));

        ((BooleanCondition)_n["q"]).Bool = true;
        graph.Update();
        // With q true, Any(p, q) succeeds through q, and its view turns green.
        Assert.Equal((ConditionState.Success, ConditionState.Success), (State(graph, "any"), State(graph, "q")));
        Assert.Equal(Color.green, ViewColor("any", graph));

        graph.Update(); // D's condition leads on to G, and G's back to D.
        Assert.Same(_n["G"], graph.Current.Source);
        // Each Update crosses one edge of the D/G loop, so the current node alternates between G
        // and D.
        graph.Update();
        Assert.Same(_n["D"], graph.Current.Source);
    }

    [Fact]
    public void ConditionsFollowTheirOwnOutputSlot()
    {
        // A non-condition output before the condition, and an empty slot before the child that succeeds.
        var z = Add<TransitionNode>("Z");
        // Each condition has a null child at index 0 ahead of the succeeding child. T's first
        // child X is a TransitionNode, not a condition. Both cases must still end on Z.
        foreach (VignetteNode condition in new VignetteNode[] { Add<FirstAvailableCondition>("fa", null, Bool("z", true, z)), Add<AnyCondition>("any", null, Bool("w", true, z)) })
        {
            var graph = new VignetteRuntimeGraph(Add<TransitionNode>("T", Add<TransitionNode>("X"), condition));
            graph.Start();
            graph.Update();
            Assert.Same(z, graph.Current.Source);
        }
    }

    [Fact]
    public void ConditionAndTransitionValidationReportErrorsAndWarnings()
    {
        // _id is the lonely node's ID here because it was the last node added.
        Assert.Contains(Add<BooleanCondition>("lonely").Validate().Errors, e => e.Text == $"(ID:{_id}) Requires at least one child");

        // A TransitionNode child mixed with a condition gives a type warning whose context is the
        // All node, plus an error requiring every child to be conditional.
        var all = Add<AllCondition>("all2", Add<TransitionNode>("X"), Bool("c", true, Add<TransitionNode>("C")));
        var mixed = all.Validate();
        Assert.Contains(mixed.Warnings, w => w.Text.Contains("Invalid child node type") && w.Context == all);
        Assert.Contains(mixed.Errors, e => e.Text == $"(ID:{all.NodeID}) All children must be a conditional nodes");

        // c leads to C and d leads to D. The single error names c's ID as the reference path and
        // uses d, the differing child, as its context.
        var any = Add<AnyCondition>("any2", _n["c"], Bool("d", true, Add<TransitionNode>("D")));
        var error = Assert.Single(any.Validate().Errors);
        Assert.Equal($"(ID:{any.NodeID}) All children must share a path with node {_n["c"].NodeID}", error.Text);
        Assert.Same(_n["d"], error.Context);
        // A null slot is not checked against the path, so no error is reported.
        Assert.Empty(Add<AllCondition>("unconnected", _n["c"], null).Validate().Errors);

        // One child passes validation but warns that it is below the recommended two.
        var first = Add<FirstAvailableCondition>("fa2", _n["c"]).Validate();
        Assert.True(first.IsValid);
        Assert.Contains(first.Warnings, w => w.Text.EndsWith("Has less than the recommended number of children: 2"));

        Assert.True(Add<TransitionNode>("empty").Validate().IsValid);
        // An empty transition is valid. A non-condition child X is only warned about, once, by its
        // own ID.
        var transition = Add<TransitionNode>("T2", _n["c"], _n["X"]).Validate();
        Assert.True(transition.IsValid);
        Assert.Equal($"(ID:{_n["X"].NodeID}) Child is not a Conditional Node and will be ignored", Assert.Single(transition.Warnings).Text);
    }

    [Theory]
    [InlineData(true, -1, "True")]
    [InlineData(false, -1, "False")]
    [InlineData(true, 0, "False")]
    public void BoolBranchTakesItsOutputAndLooksAhead(bool flag, int hardwired, string target)
    {
        // Child 0 is "False" and child 1 is "True", matching the flag value the data expects each
        // to lead to.
        var branch = Add<FlagBranch>("branch", Add<TransitionNode>("False"), Add<TransitionNode>("True"));
        branch.Flag = flag;
        var entry = Add<FlagBranch>("entry", branch, branch);
        var graph = new VignetteRuntimeGraph(entry);
        // -1 leaves the flag to choose the output. 0 forces child "False" even when the flag is
        // true, as in the third data row.
        graph[branch.NodeID].OverrideOutput = hardwired;

        // Before Start, entry's lookahead already passes through branch to the transition the run
        // will reach. Asking for a FlagBranch is expected to give null.
        Assert.Same(_n[target], graph[entry.NodeID].Lookahead<TransitionNode>());
        Assert.Null(graph[entry.NodeID].Lookahead<FlagBranch>());
        graph.Start();
        Assert.Same(_n[target], graph.Current.Source);

        var view = VignetteNodeView.Create(branch);
        Assert.IsType<BranchBoolNodeView>(view);
        // Outputs past the two bool slots are labelled "ERROR".
        Assert.Equal(new[] { "False", "True", "ERROR" }, Enumerable.Range(0, 3).Select(view.GetConnectionLabel));
        Assert.Equal(BranchNode.DrawColor, view.BoxColor);
    }

    [Theory]
    [InlineData(4, true, "c0")]
    [InlineData(7, true, "c1")]
    [InlineData(10, true, "def")]
    [InlineData(10, false, null)]
    public void IntBranchTestsChecksInOrderThenDefaultOrEnds(int value, bool withDefault, string target)
    {
        var branch = Add<ValueBranch>("branch", Add<TransitionNode>("c0"), Add<TransitionNode>("c1"), Add<TransitionNode>("def"));
        // Without a default, only the two children matching the checks remain.
        branch.Children = branch.Children.Take(withDefault ? 3 : 2).ToArray();
        // Checks are tried in order. 4 passes both "value < 5" and "3 < value < 10", but the first
        // wins, so it goes to c0. 7 fails the first and passes the second, so it goes to c1. 10
        // fails both, so it goes to "def" or, with no default, nowhere.
        branch.SetChecks(Check(CompareStyle.Less, 5), Check(CompareStyle.Between, 3, 10));
        branch.Value = value;
        var graph = new VignetteRuntimeGraph(branch);

        // Both 2 children (one per check) and 3 children (checks plus a default) count as valid.
        Assert.True(branch.ValidateChildrenCount());
        Assert.Same(target == null ? null : _n[target], graph[branch.NodeID].Lookahead<VignetteNode>());
        graph.Start();
        // With no match and no default, the graph stays on the branch and stops running.
        Assert.Same(target == null ? branch : _n[target], graph.Current.Source);
        Assert.Equal(target != null, graph.IsRunning);

        // Labels come from the checks, then "Default", then "ERROR", even when the default child
        // was trimmed.
        var labels = Enumerable.Range(0, 4).Select(VignetteNodeView.Create(branch).GetConnectionLabel);
        Assert.Equal(new[] { "value < 5", "3 < value < 10", "Default", "ERROR" }, labels);
    }

    [Fact]
    public void WrongChildCountThrowsVignetteNodeException()
    {
        // A bool branch needs exactly two children. One child throws at Start with the branch node
        // attached, and Validate also fails.
        var flag = Add<FlagBranch>("flag", Add<TransitionNode>("only"));
        var error = Assert.Throws<VignetteNodeException>(() => new VignetteRuntimeGraph(flag).Start());
        Assert.Same(flag, error.Node);
        Assert.Contains("The actual number of children (1) does not match the expected number of children (2).", error.Message);
        Assert.False(flag.Validate().IsValid);

        // One check allows one or two children, so three is rejected both by the count check and
        // at Start.
        var tooMany = Add<ValueBranch>("many", _n["only"], _n["only"], _n["only"]);
        tooMany.SetChecks(Check(CompareStyle.Equals, 1));
        Assert.False(tooMany.ValidateChildrenCount());
        Assert.Throws<VignetteNodeException>(() => new VignetteRuntimeGraph(tooMany).Start());

        // With no children, the message asks for at least one.
        var none = Add<ValueBranch>("none");
        none.SetChecks(Check(CompareStyle.Equals, 1));
        Assert.Contains("at least 1 child", Assert.Throws<VignetteNodeException>(() => new VignetteRuntimeGraph(none).Start()).Message);
    }

    [Theory]
    [InlineData(CompareStyle.Equals, 3, 0, new[] { 3 }, new[] { 2, 4 }, "value = 3")]
    [InlineData(CompareStyle.Greater, 3, 0, new[] { 4 }, new[] { 3 }, "value > 3")]
    [InlineData(CompareStyle.GreaterOrEqual, 3, 0, new[] { 3 }, new[] { 2 }, "value >= 3")]
    [InlineData(CompareStyle.Less, 3, 0, new[] { 2 }, new[] { 3 }, "value < 3")]
    [InlineData(CompareStyle.LessOrEqual, 3, 0, new[] { 3 }, new[] { 4 }, "value <= 3")]
    [InlineData(CompareStyle.Between, 2, 5, new[] { 3, 4 }, new[] { 2, 5 }, "2 < value < 5")]
    [InlineData(CompareStyle.BetweenInclusive, 2, 5, new[] { 2, 5 }, new[] { 1, 6 }, "2 <= value <= 5")]
    public void BranchExpressionEvalAndText(CompareStyle style, int primary, int secondary, int[] pass, int[] fail, string text)
    {
        // Between excludes both ends, so 2 and 5 fail, while BetweenInclusive accepts them.
        var check = Check(style, primary, secondary);
        Assert.All(pass, v => Assert.True(check.Eval(v)));
        Assert.All(fail, v => Assert.False(check.Eval(v)));
        Assert.Equal(text, check.ToString());
    }
}
