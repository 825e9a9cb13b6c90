/*
 * Holds the engine's session set for one dependency graph and hands out wrapped sessions with ids
 * counted from 1. New and copied sessions get the dependency graph's id map and are kept in
 * GraphSessieList until removed. Removal closes the session first.
 */
using System;
using System.Collections.Generic;
using LorsaLin;
using NLog;
using CylaZo.WoonConnectGraph.Helpers;
using ElriTra;

namespace CylaZo.WoonConnectGraph.Sessies
{
    /// <summary>
    /// Set van traversal sessies op een WijkProject
    /// </summary>
    public class GraphSessieSet
    {
        /// <summary>
        /// Static, so adds, copies and removals in every set within the process share one lock.
        /// </summary>
        private static readonly object mLockObject = new object();

        #region Logging

        private Logger m_Logger = LogManager.GetCurrentClassLogger();

        #endregion

        /// <summary>
        /// Kept per set, so session ids are unique within a set but repeat across sets; the
        /// post-increment hands out 1, 2, 3 and so on.
        /// </summary>
        private int sessieIdCounter;

        public int SessieSetId { get; private set; }
        public WcGrSessieSet WcGrSessieSet { get; private set; }
        public List<GraphSessie> GraphSessieList { get; private set; }
        public DependencyGraphNieuw DependencyGraph { get; private set; }
        public WcGrWijkInfo WijkInfo { get; private set; }

        public GraphSessieSet(int id, DependencyGraphNieuw dependencyGraph, WcGrWijkInfo wijkInfo)
        {
            this.SessieSetId = id;

            this.sessieIdCounter = 1;
            GraphSessieList = new List<GraphSessie>();
            DependencyGraph = dependencyGraph;
            WijkInfo = wijkInfo;

            try
            {
                WcGrSessieSet = new WcGrSessieSet(SessieSetId, "WcGrSessieSet " + SessieSetId, dependencyGraph.Graph, wijkInfo);
            }
            catch (Exception e)
            {
                e.LogGraphException(m_Logger, "new WcGrSessieSet");
                throw;
            }
        }

        public GraphSessie AddSessie()
        {
            lock (mLockObject)
            {
                var sessie = new GraphSessie(this.sessieIdCounter++, this, DependencyGraph.ApplicatieNodeIds);
                GraphSessieList.Add(sessie);
                return sessie;
            }
        }

        public GraphSessie CopySessie(GraphSessie bronSessie)
        {
            lock (mLockObject)
            {
                var sessie = new GraphSessie(this.sessieIdCounter++, bronSessie, DependencyGraph.ApplicatieNodeIds);
                GraphSessieList.Add(sessie);
                return sessie;
            }
        }

        public void RemoveSessie(GraphSessie graphSessie)
        {
            // The session is closed outside the lock; only the list change is locked.
            graphSessie.Close();
            lock (mLockObject)
            {
                GraphSessieList.Remove(graphSessie);
            }
        }

        public void Close()
        {
            // Closes only the engine set; sessions still in GraphSessieList are not closed here.
            WcGrSessieSet?.Close();
        }
    }
}
