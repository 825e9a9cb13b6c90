/*
 * Keeps the ordered children of one owner node and keeps each child's Parent set to that owner.
 * Add links a node after rejecting null and any node that shares lineage with the owner. Remove
 * and Clear unlink, and the indexer, Count and enumeration read straight from the inner list. The
 * constructor is internal, so only the assembly itself can create a collection, and it must pass a
 * non-null owner.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace BasicTree
{
    public class NodeCollection<Element> : IEnumerable<Node<Element>> where Element : class
    {

        public Node<Element> this[int index]
        {
            get { return mList[index]; }
        }

        public int Count
        {
            get { return mList.Count; }
        }

        public Node<Element> Owner
        {
            get { return mOwner; }
        }

        private List<Node<Element>> mList = new List<Node<Element>>();
        private Node<Element> mOwner;

        internal NodeCollection(Node<Element> owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("Owner reference is null");
            }

            mOwner = owner;
        }

        /// <summary>
        /// The lineage check runs before anything changes, so a rejected node is neither listed nor
        /// reparented. Parent is set only after the node is in the list.
        /// </summary>
        public void Add(Node<Element> rhs)
        {
            if (rhs == null)
            {
                throw new ArgumentNullException("Rhs reference is null");
            }

            if (mOwner.DoesShareLineageWith(rhs))
            {
                throw new InvalidOperationException("Cannot add an ancestor or descendant");
            }

            mList.Add(rhs);
            rhs.Parent = mOwner;
        }

        public void Remove(Node<Element> rhs)
        {
            // Parent is set to null whether or not List.Remove found the node.
            mList.Remove(rhs);
            rhs.Parent = null;
        }

        public Boolean Contains(Node<Element> rhs)
        {
            return mList.Contains(rhs);
        }

        public void Clear()
        {
            // Each child is unlinked while the list still holds it, and only then is the list
            // emptied in one step.
            foreach (Node<Element> el in this)
            {
                el.Parent = null;
            }

            mList.Clear();
        }

        public IEnumerator<Node<Element>> GetEnumerator()
        {
            return mList.GetEnumerator();
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
