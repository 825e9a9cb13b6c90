/*
 * Builds a graph of Gebouwbrok dependencies and uses it to order broks. MaakGraaf lists every
 * brok, including those in nested modules, together with the broks its dependency paths resolve to
 * through ZoekPad. It then drains a queue, creating one DependencyNode per brok and adding an edge
 * from each required dependency to the brok that needs it. Items whose dependencies have no node
 * yet are requeued, edges that close a loop become RecursiveDependencyNode children, and a round
 * without progress makes the graph invalid. AfhankelijkVan and Sort only read the finished graph,
 * so MaakGraaf must run first.
 */
using LorsaLin;
using DhGeometrie;
using DhGebouwModel;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace WoningGenerator
{
    [DebuggerDisplay("{mDebug}")]
    public class DependencyGraph
    {
        #region Properties
        /// <summary>
        /// All nodes keyed by brok Id, one per brok; filled only by MaakGraaf.
        /// </summary>
        private Dictionary<Guid, DependencyNode> mNodes = new Dictionary<Guid, DependencyNode>();

        /// <summary>
        /// Null while the graph is valid; set to the unprocessed queue plus the stalled item when
        /// MaakGraaf stops without progress, which IsValid and the debugger text read.
        /// </summary>
        private Queue<QueueInfo> mRemainingAtError;

        /// <summary>
        /// Nodes created without any required dependency, rebuilt on each read; Sort and ToString
        /// start from them.
        /// </summary>
        private Dictionary<Guid, DependencyNode> RootNodes
        {
            get
            {
                return mNodes
                    .Where(kv => kv.Value.IsRoot)
                    .ToDictionary(
                        kv => kv.Key,
                        kv => kv.Value);
            }
        }

        /// <summary>
        /// In the error case, lists each stalled brok with the dependencies still open, followed by
        /// the tree.
        /// </summary>
        private string mDebug
        {
            get
            {
                if (mRemainingAtError != null)
                {
                    return "ERROR: Cycle detected\r\n\r\nRemaining:\r\n" +
                        string.Join("\r\n", mRemainingAtError.Select(info => "  " + info.Gebouwbrok.Naam + ": " + string.Join(", ", info.Parents))) +
                        "\r\n\r\n" +
                        ToString();
                }
                else
                {
                    return ToString();
                }
            }
        }

        public string Foutmelding { get; private set; }
        public bool IsValid { get { return mRemainingAtError == null; } }
        #endregion Properties

        /// <summary>
        /// One work item: a brok with the dependencies still to be linked; requeued items carry
        /// only those whose node did not exist yet.
        /// </summary>
        private class QueueInfo
        {
            public Gebouwbrok Gebouwbrok { get; set; }
            public List<IdDependency> Parents { get; set; }

            public QueueInfo(Gebouwbrok gebouwbrok, List<IdDependency> parents)
            {
                Gebouwbrok = gebouwbrok;
                Parents = parents;
            }

            public override string ToString()
            {
                return Gebouwbrok.Naam + ": " + string.Join(", ", Parents);
            }
        }

        #region Building

        /// <summary>
        /// Yields the broks of one level before those of any nested module and recurses into each
        /// Gebouwmodule; paths resolve relative to the current level with searching up allowed, and
        /// a dependency ZoekPad cannot resolve is dropped, so it never holds up the queue.
        /// </summary>
        private IEnumerable<QueueInfo> GeefQueueInfo(List<string> scope, IEnumerable<Gebouwbrok> huidigeGebouwbrokken, IEnumerable<Gebouwbrok> topLevelGebouwbrokken)
        {
            foreach(Gebouwbrok brok in huidigeGebouwbrokken)
            {
                List<IdDependency> parents = brok.Dependencies
                    .Select(dependency => new { dependency, bijbehorendBrok = ZoekPad(dependency.Pad, huidigeGebouwbrokken, topLevelGebouwbrokken, true) })
                    .Where(a => a.bijbehorendBrok != null)
                    .Select(a => new IdDependency(a.bijbehorendBrok.Id, a.dependency, a.dependency.IsVereistDependency))
                    .ToList();
                yield return new QueueInfo(brok, parents);
            }

            foreach(QueueInfo info in huidigeGebouwbrokken.OfType<Gebouwmodule>()
                .SelectMany(module => GeefQueueInfo(scope.Append(module.Naam).ToList(), module.Gebouwbrokken, topLevelGebouwbrokken)))
            {
                yield return info;
            }
        }

        /// <summary>
        /// Returns this graph even after an error, so check IsValid. Example: A requires B, queue
        /// [A, B]: A gets a non-root node and is requeued waiting for B, B has no dependencies and
        /// becomes a root, then A comes round again and B gets A as a child.
        /// </summary>
        public DependencyGraph MaakGraaf(IEnumerable<Gebouwbrok> topLevelGebouwbrokken)
        {
            Queue<QueueInfo> remainingToBeParsed = new Queue<QueueInfo>(GeefQueueInfo(new List<string>(), topLevelGebouwbrokken, topLevelGebouwbrokken));

            // Lowercased names of broks requeued since the last node was created; seeing one again
            // means a whole round passed without a new node.
            HashSet<string> allContained = new HashSet<string>();

            while(remainingToBeParsed.Any())
            {
                QueueInfo queueInfo = remainingToBeParsed.Dequeue();

                if(queueInfo.Parents.Any())
                {
                    List<IdDependency> onlyExistingParents = queueInfo.Parents.Where(parent => mNodes.ContainsKey(parent.Id)).ToList();

                    DependencyNode value = null;

                    if(mNodes.ContainsKey(queueInfo.Gebouwbrok.Id))
                    {
                        value = mNodes[queueInfo.Gebouwbrok.Id];
                    }
                    else
                    {
                        // Root only when no dependency is required; this is decided once, at
                        // creation, from the full dependency list of the first pass.
                        value = new DependencyNode(queueInfo.Gebouwbrok, !queueInfo.Parents.Any(parent => parent.IsVereistDependency), new List<DependencyNode>());
                        mNodes.Add(queueInfo.Gebouwbrok.Id, value);
                        // A new node is progress, so the stall detection starts over.
                        allContained.Clear();
                    }

                    foreach (IdDependency parent in onlyExistingParents)
                    {
                        // Every existing dependency gets its target brok set, required or not, but
                        // only required ones add an edge.
                        parent.Pad.Doel = mNodes[parent.Id].Value;

                        if(parent.IsVereistDependency)
                        {
                            // Adding this edge would close a loop, also when the parent is the node
                            // itself, so the parent receives a recursive node that stops the descent
                            // instead of the real node.
                            if (mNodes[parent.Id] == value || value.Descendants().Any(desc => desc.Value.Id == parent.Id))
                            {
                                // Example: A and B require each other. A is created first and
                                // waits; B is then created and gets edge A→B; when A comes round,
                                // B already reaches A through its descendants, so B receives a
                                // recursive node for A and both are marked PartOfLoop.
                                mNodes[parent.Id].Children.Add(new RecursiveDependencyNode(value, mNodes[parent.Id].Value));
                                value.PartOfLoop = true;
                                mNodes[parent.Id].PartOfLoop = true;
                            }
                            else
                            {
                                mNodes[parent.Id].Children.Add(value);
                            }
                        }
                    }

                    // Dependencies whose node does not exist yet; only these are retried, so edges
                    // already added are not added twice.
                    List<IdDependency> notYetAvailableParents = queueInfo.Parents.Except(onlyExistingParents).ToList();
                    if(notYetAvailableParents.Any())
                    {
                        // Names are compared, not Ids. The same name returning with no node
                        // created since means no progress, so the unprocessed queue and this item
                        // are kept for the error text and building stops.
                        if(allContained.Contains(queueInfo.Gebouwbrok.Naam.ToLowerInvariant()))
                        {
                            mRemainingAtError = remainingToBeParsed;
                            mRemainingAtError.Enqueue(queueInfo);

                            return this;
                        }

                        remainingToBeParsed.Enqueue(new QueueInfo(queueInfo.Gebouwbrok, notYetAvailableParents));
                        allContained.Add(queueInfo.Gebouwbrok.Naam.ToLowerInvariant());
                    }
                }
                else
                {
                    // No resolvable dependencies: the node is a root at once, and such an item is
                    // never requeued.
                    DependencyNode value = new DependencyNode(queueInfo.Gebouwbrok, true, new List<DependencyNode>());
                    mNodes.Add(queueInfo.Gebouwbrok.Id, value);
                    allContained.Clear();
                }
            }

            return this;
        }

        #endregion Building

        #region Usage

        /// <summary>
        /// Resolves a path of brok names, matched case-insensitively, starting in gebouwbrokken; a
        /// leading empty segment restarts the search at top level without searching up.
        /// </summary>
        public static Gebouwbrok ZoekPad(IEnumerable<string> pad, IEnumerable<Gebouwbrok> gebouwbrokken, IEnumerable<Gebouwbrok> topLevelGebouwbrokken, bool allowSearchingUp)
        {
            if(!pad.Any())
            {
                return null;
            }
            if(pad.First() == "")
            {
                return ZoekPad(pad.Tail(), topLevelGebouwbrokken, topLevelGebouwbrokken, false);
            }

            Gebouwbrok bijbehorendBrok = gebouwbrokken.FirstOrDefault(brok => brok.Naam.ToLowerInvariant() == pad.First().ToLowerInvariant());
            if(bijbehorendBrok == null)
            {
                // Only a single-segment path that is not found may move up, to the list of the
                // module reached through Parent.Parent of the first brok, or to the top level when
                // that is null, after which no further upward search happens.
                if(allowSearchingUp && gebouwbrokken.Any() && gebouwbrokken.First().Parent != null && !pad.Skip(1).Any())
                {
                    Gebouwmodule parentModule = gebouwbrokken.First().Parent.Parent;
                    if (parentModule == null)
                    {
                        // Zoek opnieuw in top level bestanden
                        return ZoekPad(pad, topLevelGebouwbrokken, topLevelGebouwbrokken, false);
                    }
                    else
                    {
                        return ZoekPad(pad, parentModule.Gebouwbrokken, topLevelGebouwbrokken, allowSearchingUp);
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                // A longer path must match its first segment at this level and then descends into
                // that Gebouwmodule without searching up; a match that is not a module gives null.
                if(pad.Count() == 1)
                {
                    return bijbehorendBrok;
                }
                else if(bijbehorendBrok is Gebouwmodule)
                {
                    return ZoekPad(pad.Skip(1).ToList(), (bijbehorendBrok as Gebouwmodule).Gebouwbrokken, topLevelGebouwbrokken, false);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns the given brok followed by the broks reachable from it, each placed after every
        /// brok that leads to it. Throws on an invalid graph, and the brok must have a node or the
        /// dictionary lookup throws.
        /// </summary>
        public List<Gebouwbrok> AfhankelijkVan(Gebouwbrok gebouwbrok)
        {
            if(!IsValid)
            {
                throw new DhException("Dependency-graph bevat fouten");
            }
            if(!String.IsNullOrEmpty(Foutmelding))
            {
                return new List<Gebouwbrok>();
            }

            Queue<DependencyNode> remainingToBeChecked = new Queue<DependencyNode>(new DependencyNode[] { mNodes[gebouwbrok.Id] });
            List<DependencyNode> orderedNodes = new List<DependencyNode>();
            HashSet<Gebouwbrok> visited = new HashSet<Gebouwbrok>();

            while(remainingToBeChecked.Any())
            {
                DependencyNode node = remainingToBeChecked.Dequeue();
                if (orderedNodes.Contains(node))
                {
                    orderedNodes.Remove(node);
                    remainingToBeChecked = new Queue<DependencyNode>(remainingToBeChecked.Except(new DependencyNode[] { node }));
                    remainingToBeChecked.Enqueue(node);
                }
                orderedNodes.Add(node);
                // A recursive node closes a loop: its brok is marked visited and its children are
                // not followed, so later children with that brok are no longer queued.
                if(node is RecursiveDependencyNode)
                {
                    visited.Add(node.Value);
                }
                else
                {
                    foreach(DependencyNode child in node.Children)
                    {
                        if(!visited.Contains(child.Value))
                        {
                            // A child reached again is taken out of the list and the queue and
                            // enqueued at the end. Example: A has children C then B, and B has
                            // child C: C is first placed after A, then moved behind B when B is
                            // expanded, giving A, B, C.
                            orderedNodes.Remove(child);
                            remainingToBeChecked = new Queue<DependencyNode>(remainingToBeChecked.Except(new DependencyNode[] { child }));
                            remainingToBeChecked.Enqueue(child);
                        }
                    }
                }
            }
            
            return orderedNodes.Select(node => node.Value).ToList();
        }

        /// <summary>
        /// Lists each root followed by its descendants in Descendants order and keeps only the
        /// broks in the given set; the argument only filters, the graph decides the order.
        /// </summary>
        public List<Gebouwbrok> Sort(IEnumerable<Gebouwbrok> gebouwbrokken)
        {
            return RootNodes.Values
                .SelectMany(node => new DependencyNode[] { node }.Concat(node.Descendants()).Select(desc => desc.Value))
                .Where(gebouwdeel => gebouwbrokken.Contains(gebouwdeel)).ToList();
        }

        #endregion Usage

        /// <summary>
        /// One indented tree per root node.
        /// </summary>
        public override string ToString()
        {
            return string.Join("\r\n", RootNodes.Values.Select(node => node.ToString()));
        }
    }

    /// <summary>
    /// A brok with the nodes of the broks that require it as children.
    /// </summary>
    public class DependencyNode
    {
        public Gebouwbrok Value { get; set; }
        public bool IsRoot { get; set; }
        public List<DependencyNode> Children { get; set; }
        /// <summary>
        /// Set on both ends of an edge that closed a loop.
        /// </summary>
        public bool PartOfLoop { get; set; }

        public DependencyNode(Gebouwbrok value, bool isRoot, List<DependencyNode> children)
        {
            Value = value;
            IsRoot = isRoot;
            Children = children;
        }

        /// <summary>
        /// Gathers the children not in ignore, then their descendants recursively; Reverse,
        /// Distinct, Reverse keeps the last occurrence of each node, compared by reference. A child
        /// also reached deeper is dropped from the front, so each node follows those leading to it:
        /// children [B, A] with A→B give descendants [B], the front keeps only A, result [A, B].
        /// </summary>
        public virtual List<DependencyNode> Descendants(HashSet<Gebouwbrok> ignore = null)
        {
            HashSet<Gebouwbrok> nonNullIgnore = ignore ?? new HashSet<Gebouwbrok>();
            List<DependencyNode> myChildren = Children.Where(child => !nonNullIgnore.Contains(child.Value)).ToList();
            List<DependencyNode> descendantsOfChildren = myChildren
                .SelectMany(child => child.Descendants(ignore)).Reverse().Distinct().Reverse()
                .ToList();
            return myChildren.Where(child => !descendantsOfChildren.Any(childDesc => childDesc.Value.Id == child.Value.Id))
                .ToList().Concat(descendantsOfChildren).ToList();
        }

        /// <summary>
        /// The brok name with its path minus the last element, then every child's lines indented by
        /// two spaces.
        /// </summary>
        public override string ToString()
        {
            return string.Join("\r\n", new string[] { Value.Naam + " (" + string.Join("\\", Value.GeefPad().Init()) + ")" }.Concat(
                    Children.SelectMany(child => child.ToString().Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
                    .Select(line => "  " + line)
                ));
        }
    }

    /// <summary>
    /// Stands in for a node at the edge that closes a loop.
    /// </summary>
    public class RecursiveDependencyNode : DependencyNode
    {
        public DependencyNode OriginalNode { get; set; }
        public Gebouwbrok Parent { get; set; }

        /// <summary>
        /// Shares the original's Children list instance, so children added to the original later
        /// show up here too; it is never a root.
        /// </summary>
        public RecursiveDependencyNode(DependencyNode originalNode, Gebouwbrok parent) : base(originalNode.Value, false, originalNode.Children)
        {
            if(originalNode is RecursiveDependencyNode)
            {
                throw new DhException("The original node cannot be a recursive node itself");
            }

            OriginalNode = originalNode;
            Parent = parent;
        }

        /// <summary>
        /// Walks the original's children and adds Parent to the ignore set for every deeper call,
        /// so the descent stops where it would reach the parent brok again; the ordering is the
        /// same as in the base.
        /// </summary>
        public override List<DependencyNode> Descendants(HashSet<Gebouwbrok> ignore = null)
        {
            HashSet<Gebouwbrok> nonNullIgnore = ignore ?? new HashSet<Gebouwbrok>();
            List<DependencyNode> myChildren = OriginalNode.Children.Where(child => !nonNullIgnore.Contains(child.Value)).ToList();
            List<DependencyNode> descendantsOfChildren = myChildren
                .SelectMany(child => child.Descendants(new HashSet<Gebouwbrok>(nonNullIgnore.Append(Parent)))).Reverse().Distinct().Reverse()
                .ToList();
            return myChildren.Where(child => !descendantsOfChildren.Any(childDesc => childDesc.Value.Id == child.Value.Id))
                .ToList().Concat(descendantsOfChildren).ToList();
        }

        /// <summary>
        /// Prints no children, which ends the tree output at the loop.
        /// </summary>
        public override string ToString()
        {
            return Value.Naam + " (" + string.Join("\\", Value.GeefPad().Init()) + ")... (recursive)";
        }
    }
}
