/*
 * Builds a graph of Gebouwbrok dependencies for a Woning and derives orderings from it. MaakGraaf
 * flattens every enabled brok, including broks nested in modules, into a queue and resolves each
 * dependency path to a brok. It then dequeues entries one at a time, hangs each node under every
 * already-built Vereist parent, and requeues the entry with the parents that are still missing.
 * Cycles are closed with RecursiveDependencyNode entries so traversal terminates, and a full pass
 * without progress stops building and leaves the graph invalid. Sort, SortNew and AfhankelijkVan
 * walk the finished nodes, so MaakGraaf has to run first.
 */
using System.Collections.Generic;
using System.Linq;
using CylaZo.BlokDefinitie;

namespace CylaZo.Dependencies
{
    public class DependencyGraph : IDependencyGraph
    {
        /// <summary>
        /// Pending work item: a brok plus resolved dependencies; a requeued item carries only the
        /// parents whose nodes did not exist yet.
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
                return $"{Gebouwbrok.Naam}: {string.Join(", ", Parents)}";
            }
        }


        /// <summary>
        /// Graph vertex for one brok; Children are the nodes that require this brok, so edges run
        /// from a dependency to its dependents.
        /// </summary>
        public class DependencyNode
        {
            public Gebouwbrok Value { get; set; }
            public bool IsRoot { get; set; }

            public List<DependencyNode> Children { get; set; }

            /// <summary>
            /// Set on both ends when MaakGraaf closes a cycle with a RecursiveDependencyNode.
            /// </summary>
            public bool PartOfLoop { get; set; }

            public DependencyNode(Gebouwbrok value, bool isRoot, List<DependencyNode> children)
            {
                Value = value;
                IsRoot = isRoot;
                Children = children;
            }

            /// <summary>
            /// Returns all transitive dependents, each once, placed after every other dependent it
            /// depends on, which makes the list usable as a build order.
            /// </summary>
            public virtual List<DependencyNode> Descendants(HashSet<Gebouwbrok> ignore = null)
            {
                // A null ignore set behaves as an empty one; ignored values are pruned together
                // with their whole subtree.
                var actualChildren = Children.Where(child => !(ignore ?? new HashSet<Gebouwbrok>()).Contains(child.Value)).ToList();
                // Reverse, Distinct, Reverse keeps the last occurrence of each node, so a node
                // reachable along several paths lands at its latest position.
                var descendantsOfChildren = actualChildren
                    .SelectMany(child => child.Descendants(ignore))
                    .Reverse()
                    .Distinct()
                    .Reverse()
                    .ToList();

                // Direct children that also occur deeper are dropped here and kept only in their
                // deeper position; with children B and C where C also hangs under B, B's
                // descendants are [C], so the result is [B, C] rather than [C, B, C].
                return actualChildren
                    .Where(child => !descendantsOfChildren.Any(childDesc => childDesc.Value.Id == child.Value.Id))
                    .ToList()
                    .Concat(descendantsOfChildren)
                    .ToList();
            }

            /// <summary>
            /// Prints the node, then every child's lines indented two more spaces, giving one
            /// indentation level per depth.
            /// </summary>
            public override string ToString()
            {
                return string.Join("\r\n", new[]
                {
                    $"{Value.Naam} ({string.Join("\\", Value.GeefPad().Init())})"
                }.Concat(Children.SelectMany(child => child.ToString().Split(new[] { "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries))
                .Select(line => "  " + line)));
            }
        }

        private class RecursiveDependencyNode : DependencyNode
        {
            public DependencyNode OriginalNode { get; set; }
            public Gebouwbrok Parent { get; set; }

            public RecursiveDependencyNode(DependencyNode originalNode, Gebouwbrok parent) : base(originalNode.Value, false,
                originalNode.Children)
            {
                // Wrapping only plain nodes keeps OriginalNode one step from the real node.
                if (originalNode is RecursiveDependencyNode)
                {
                    throw new LorsaLin.DhException("The original node cannot be a recursive node itself");
                }

                OriginalNode = originalNode;
                Parent = parent;
            }

            /// <summary>
            /// Same ordering as the base method, but Parent is added to the ignore set so the walk
            /// below the loop does not re-enter the node that closed it and recurse forever.
            /// </summary>
            public override List<DependencyNode> Descendants(HashSet<Gebouwbrok> ignore = null)
            {
                var actualChildren = OriginalNode.Children.Where(child => !(ignore ?? new HashSet<Gebouwbrok>()).Contains(child.Value)).ToList();
                var descendantsOfChildren = actualChildren
                    .SelectMany(child => child.Descendants(new HashSet<Gebouwbrok>((ignore ?? new HashSet<Gebouwbrok>()).Append(Parent))))
                    .Reverse()
                    .Distinct()
                    .Reverse()
                    .ToList();

                return actualChildren
                    .Where(child => !descendantsOfChildren.Any(childDesc => childDesc.Value.Id == child.Value.Id))
                    .ToList()
                    .Concat(descendantsOfChildren)
                    .ToList();
            }

            /// <summary>
            /// The children are not printed, which keeps the text of a cyclic graph finite.
            /// </summary>
            public override string ToString()
            {
                return $"{Value.Naam} ({string.Join("\\", Value.GeefPad().Init())})... (recursive)";
            }
        }

        public Dictionary<int, DependencyNode> Nodes => mNodes;

        private Dictionary<int, DependencyNode> mNodes = new Dictionary<int, DependencyNode>();
        private Dictionary<int, DependencyNode> RootNodes => mNodes.Where(kv => kv.Value.IsRoot).ToDictionary(kv => kv.Key, kv => kv.Value);

        /// <summary>
        /// Diagnostic text; after a failed build it lists each stranded brok with its unresolved
        /// parents, followed by the tree.
        /// </summary>
        private string mDebug
        {
            get
            {
                if (mRemainingAtError != null)
                {
                    return $"ERROR: Cycle detected\r\n\r\nRemaining:\r\n{string.Join("\r\n", mRemainingAtError.Select(info => $"  {info.Gebouwbrok.Naam}: {string.Join(", ", info.Parents)}"))}\r\n\r\n{ToString()}";
                }

                return ToString();
            }
        }

        public string Foutmelding { get; private set; }

        /// <summary>
        /// Null after a successful build; otherwise holds the queue entries that could not be
        /// placed.
        /// </summary>
        private Queue<QueueInfo> mRemainingAtError;

        /// <summary>
        /// Every recursive node reachable from any node, as (path of the brok that closed the loop,
        /// path of the wrapped brok), each path joined with backslashes.
        /// </summary>
        public List<System.Tuple<string, string>> RecursieveNodes => 
            mNodes.Select(kv => kv.Value)
                .SelectMany(node => node.Descendants().Prepend(node))
                .OfType<RecursiveDependencyNode>()
                .Distinct()
                .Select(node => System.Tuple.Create(string.Join("\\", node.Parent.GeefPad()), string.Join("\\", node.Value.GeefPad())))
                .ToList();

        public bool IsValid => mRemainingAtError == null;

        /// <summary>
        /// Yields the items of the current level first, then recurses into each module's broks, so
        /// nested broks come after all broks of their enclosing level.
        /// </summary>
        private IEnumerable<QueueInfo> GeefQueueInfo(List<string> scope, IEnumerable<Gebouwbrok> huidigeGebouwbrokken, IEnumerable<Gebouwbrok> topLevelGebouwbrokken)
        {
            foreach (var gebouwbrok in huidigeGebouwbrokken)
            {
                if (IsUitgeschakeld(gebouwbrok))
                {
                    continue;
                }

                // Dependencies that resolve to nothing or to a disabled brok are left out and
                // never block placement.
                var parents = gebouwbrok.Dependencies
                    .Select(dependency => new { dependency, bijbehorendBrok = DependencyGraphHelper.ZoekPad(dependency.Pad, huidigeGebouwbrokken, topLevelGebouwbrokken, true) })
                    .Where(a => a.bijbehorendBrok != null && !IsUitgeschakeld(a.bijbehorendBrok))
                    .Select(a => new IdDependency(a.bijbehorendBrok.Id, a.dependency, a.dependency.DependencyType))
                    .ToList();

                yield return new QueueInfo(gebouwbrok, parents);
            }

            foreach (var module in huidigeGebouwbrokken.OfType<Gebouwmodule>())
            {
                foreach (var info in GeefQueueInfo(scope.Append(module.Naam).ToList(), module.Gebouwbrokken, topLevelGebouwbrokken))
                {
                    yield return info;
                }
            }
        }

        /// <summary>
        /// A brok counts as disabled when it or any ancestor through Parent is disabled.
        /// </summary>
        private bool IsUitgeschakeld(Gebouwbrok gebouwbrok)
        {
            return gebouwbrok.Uitgeschakeld || (gebouwbrok.Parent != null && IsUitgeschakeld(gebouwbrok.Parent));
        }

        public IDependencyGraph MaakGraaf(Woning woningDefinitie)
        {
            var topLevelGebouwbrokken = woningDefinitie.Gebouwbrokken;
            var queue = new Queue<QueueInfo>(GeefQueueInfo(new List<string>(), topLevelGebouwbrokken, topLevelGebouwbrokken));
            // Lower-cased names of items requeued since the last new node; it is cleared whenever
            // a node is added, so meeting a name again means a full round passed without progress.
            var visited = new HashSet<string>();
            while (queue.Any())
            {
                var info = queue.Dequeue();
                if (info.Parents.Any())
                {
                    // Only parents that already have a node can be linked now; the rest are
                    // retried later.
                    var directParents = info.Parents.Where(parent => mNodes.ContainsKey(parent.Id)).ToList();
                    DependencyNode currentNode = null;
                    if (mNodes.ContainsKey(info.Gebouwbrok.Id))
                    {
                        currentNode = mNodes[info.Gebouwbrok.Id];
                    }
                    else
                    {
                        // A node becomes a root when none of its dependencies is Vereist; other
                        // dependency types never add child edges.
                        currentNode = new DependencyNode(info.Gebouwbrok, !info.Parents.Any(parent => parent.DependencyType == Gebouwbrok.DependencyType.Vereist), new List<DependencyNode>());
                        mNodes.Add(info.Gebouwbrok.Id, currentNode);
                        visited.Clear();
                    }

                    foreach (var parent in directParents)
                    {
                        // Points the dependency path at the brok it resolved to.
                        parent.Pad.Doel = mNodes[parent.Id].Value;
                        if (parent.DependencyType == Gebouwbrok.DependencyType.Vereist)
                        {
                            // If the parent is already a dependent of this node, or is this node
                            // itself, a plain child edge would make Descendants recurse endlessly,
                            // so a RecursiveDependencyNode is added instead.
                            if (currentNode.Descendants().Any(desc => desc.Value.Id == parent.Id) || mNodes[parent.Id].Equals(currentNode))
                            {
                                mNodes[parent.Id].Children.Add(new RecursiveDependencyNode(currentNode, mNodes[parent.Id].Value));
                                currentNode.PartOfLoop = true;
                                mNodes[parent.Id].PartOfLoop = true;
                            }
                            else
                            {
                                mNodes[parent.Id].Children.Add(currentNode);
                            }
                        }
                    }

                    var skippedInfo = info.Parents.Except(directParents).ToList();
                    if (skippedInfo.Any())
                    {
                        // No node was created since this item was last requeued, so building
                        // stops, the unplaced entries are stored and IsValid turns false.
                        if (visited.Contains(info.Gebouwbrok.Naam.ToLowerInvariant()))
                        {
                            mRemainingAtError = queue;
                            mRemainingAtError.Enqueue(info);
                            return this;
                        }

                        queue.Enqueue(new QueueInfo(info.Gebouwbrok, skippedInfo));
                        visited.Add(info.Gebouwbrok.Naam.ToLowerInvariant());
                    }
                }
                else
                {
                    // Items without resolvable dependencies become roots immediately.
                    var node = new DependencyNode(info.Gebouwbrok, true, new List<DependencyNode>());
                    mNodes.Add(info.Gebouwbrok.Id, node);
                    visited.Clear();
                }
            }

            return this;
        }

        /// <summary>
        /// Returns the brok followed by everything that transitively depends on it, each dependent
        /// placed after the dependents it requires; an invalid graph throws, and a brok without a
        /// node fails on the dictionary lookup.
        /// </summary>
        public List<Gebouwbrok> AfhankelijkVan(Gebouwbrok gebouwbrok)
        {
            if (!IsValid)
            {
                throw new LorsaLin.DhException("Dependency-graph bevat fouten");
            }

            if (!string.IsNullOrEmpty(Foutmelding))
            {
                return new List<Gebouwbrok>();
            }

            // Breadth-first walk from the brok's node.
            var queue = new Queue<DependencyNode>(new[] { mNodes[gebouwbrok.Id] });
            var result = new List<DependencyNode>();
            var alreadyAdded = new HashSet<Gebouwbrok>();
            while (queue.Any())
            {
                var node = queue.Dequeue();
                // A node reached again is moved to the end of both result and queue, so it ends up
                // after the node that led to it; Except also drops duplicate queue entries.
                if (result.Contains(node))
                {
                    result.Remove(node);
                    queue = new Queue<DependencyNode>(queue.Except(new[] { node }));
                    queue.Enqueue(node);
                }

                result.Add(node);

                // Recursive nodes are not expanded; their brok is recorded so later children with
                // the same brok are not queued again, which stops a cycle from being revisited
                // endlessly.
                if (node is RecursiveDependencyNode)
                {
                    alreadyAdded.Add(node.Value);
                }
                else
                {
                    foreach (var child in node.Children)
                    {
                        // For A with children B and C, and C also a child of B: the queue becomes
                        // [B, C], then processing B moves C to the end, giving the result [A, B,
                        // C].
                        if (!alreadyAdded.Contains(child.Value))
                        {
                            result.Remove(child);
                            queue = new Queue<DependencyNode>(queue.Except(new[] { child }));
                            queue.Enqueue(child);
                        }
                    }
                }
            }

            return result.Select(node => node.Value).ToList();
        }

        /// <summary>
        /// Each root followed by its Descendants, keeping only the requested broks; a brok
        /// reachable from several roots appears more than once.
        /// </summary>
        public List<Gebouwbrok> Sort(IEnumerable<Gebouwbrok> gebouwbrokken)
        {
            return mNodes.Values
                .Where(node => node.IsRoot)
                .SelectMany(node => new[] { node }.Concat(node.Descendants()).Select(desc => desc.Value))
                .Where(gebouwdeel => gebouwbrokken.Contains(gebouwdeel)).ToList();
        }

        /// <summary>
        /// Removes duplicates from Sort while keeping each brok's last occurrence: [A, C, B, C]
        /// becomes [A, B, C].
        /// </summary>
        public List<Gebouwbrok> SortNew(IEnumerable<Gebouwbrok> gebouwbrokken)
        {
            var list = Sort(gebouwbrokken);
            list.Reverse();
            var listNoDups = list.Distinct().ToList();
            listNoDups.Reverse();
            return listNoDups;
        }

        /// <summary>
        /// One indented tree per root node.
        /// </summary>
        public override string ToString()
        {
            return string.Join("\r\n", mNodes.Values.Where(node => node.IsRoot).Select(node => node.ToString()));
        }
    }
}
