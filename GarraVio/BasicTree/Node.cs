using System;

namespace BasicTree
{
    /// <summary>
    /// Tree node with its data, a free tag and its children; the children's collection keeps
    /// Parent pointing at this node.
    /// </summary>
    public class Node<Element> where Element : class
    {
        public Element Data
        {
            get { return mData; }
            set { mData = value; }
        }

        public Object Tag
        {
            get { return mTag; }
            set { mTag = value; }
        }

        public Node<Element> Parent
        {
            get { return mParent; }
            internal set { mParent = value; }
        }

        public NodeCollection<Element> Children
        {
            get { return mChildren; }
        }

        private Element mData;
        private Object mTag;
        private Node<Element> mParent;
        private NodeCollection<Element> mChildren;

        public Node(Element data)
        {
            mData = data;
            mChildren = new NodeCollection<Element>(this);
        }

        /// <summary>
        /// True if rhs is this node, one of its ancestors or one of its descendants.
        /// </summary>
        public Boolean DoesShareLineageWith(Node<Element> rhs)
        {
            return IsAncestorOf(rhs) || rhs.IsAncestorOf(this);
        }

        private Boolean IsAncestorOf(Node<Element> rhs)
        {
            for (Node<Element> n = rhs; n != null; n = n.Parent)
            {
                if (n == this)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
