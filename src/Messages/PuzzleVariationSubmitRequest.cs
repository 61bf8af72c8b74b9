/*
 * Carries PuzzleVariation solutions for a puzzleId with an integer submitType, which
 * PuzzleVariationSubmitResponse also carries beside a PuzzleLink.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Messages
{
    public class PuzzleVariationSubmitRequest : BaseMessage
    {
        public PuzzleVariationSubmitRequest() : base(-1, 1, string.Empty, MessageIDConstants.PUZZLEVARIATIONSUBMITREQUEST)
        {
        }
        public long puzzleId {get;set;}
        public List<PuzzleVariation> solutions {get;set;}
        public int submitType {get;set;}
    }
}
