/*
 * Declares a node contract linking an application id, graph id and debug tag, plus an internal
 * contract restating equality and hashing.
 */
using System;



namespace ElriTra
{
    public interface iWcGrApplicatieNode
    {
        int ApplicatieNodeId { get; set; }

        int GraphNodeId { get; set; }

        //ApplicatieNodeTag, alleen voor debugging
        string ApplicatieNodeTag { get; set; }
    }


    internal interface iWcGrNodeEvalRecord
    {
        int GetHashCode();
        bool Equals(Object obj);
    }
}
