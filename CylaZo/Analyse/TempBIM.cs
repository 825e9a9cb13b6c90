/*
 * Stores a typed BIM graph on top of QuikGraph's bidirectional graph, which allows parallel edges.
 * Each node and link is recorded three times: in the base graph, in the Nodes and Links sets, and
 * in each node's incoming and outgoing edge sets, which VoegLinkToe keeps in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;
using QuikGraph;

namespace CylaZo.Analyse
{
	public class TempBIM : BidirectionalGraph<BIMNode, BIMEdge>
	{
		public HashSet<BIMNode> Nodes { get; set; }
		public HashSet<BIMEdge> Links { get; set; }

		public TempBIM() : base(true) // Allow parallel edges
		{
			Nodes = new HashSet<BIMNode>();
			Links = new HashSet<BIMEdge>();
		}

		public void VoegNodeToe(BIMNode node)
		{
			Nodes.Add(node);
			AddVertex(node);
		}

		/// <summary>
		/// Add From and To with VoegNodeToe first, so that the base graph already holds both
		/// vertices.
		/// </summary>
		public void VoegLinkToe(BIMEdge link)
		{
			Links.Add(link);
			AddEdge(link);
			link.From.OutgoingEdges.Add(link);
			link.To.IncomingEdges.Add(link);
		}
	}

	public class BIMNode
	{
		public string Type { get; set; }
		public HashSet<BIMEdge> IncomingEdges { get; set; }
		public HashSet<BIMEdge> OutgoingEdges { get; set; }
		public Dictionary<string, object> Properties { get; set; }

		public object this[string property]
		{
			get
			{
				// A missing key gives null, which looks the same as a key stored with a null
				// value.
				if (Properties.ContainsKey(property))
				{
					return Properties[property];
				}
				return null;
			}
		}

		public BIMNode(string type, Dictionary<string, object> properties = null)
		{
			Type = type;
			IncomingEdges = new HashSet<BIMEdge>();
			OutgoingEdges = new HashSet<BIMEdge>();
			Properties = properties ?? new Dictionary<string, object>();
		}

		public IEnumerable<BIMEdge> GetAllEdges()
		{
			// A self-loop edge is in both sets, so it is yielded twice.
			return IncomingEdges.Concat(OutgoingEdges);
		}

		public BIMNode MaakKopieVoorPlaatsing(DhGeModelPlaatsing plaatsing)
		{
			// Property values are shared with the original rather than cloned; Plaatsing is set or
			// overwritten, and the copy starts with no edges.
			return new BIMNode(Type, Properties.ToDictionary(kv => kv.Key, kv => kv.Value))
			{		
				Properties =
				{
					["Plaatsing"] = plaatsing
				}
			};
		}

		public override string ToString()
		{
			if (Properties.ContainsKey("CadCode"))
			{
				return Type + " (" + Properties["CadCode"]?.ToString() + ")";
			}
			else
			{
				return Type;
			}
		}
	}

	[System.Diagnostics.DebuggerDisplay("{Type}")]
	public class BIMEdge : Edge<BIMNode>
	{
		public string Type { get; set; }
		public BIMNode From { get; set; }
		public BIMNode To { get; set; }
		public Dictionary<string, object> Properties { get; set; }

		public BIMEdge(string type, BIMNode from, BIMNode to, Dictionary<string, object> properties = null) : base(from, to)
		{
			Type = type;
			// From and To repeat the base edge's Source and Target.
			From = from;
			To = to;
			Properties = properties ?? new Dictionary<string, object>();
		}
	}
}
