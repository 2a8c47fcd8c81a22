/*
 * Holds pending reward claims. Each claim has a claim type, a completion number, and cash, gold,
 * diamond and exp amounts, and the claims are kept in a serializable list container.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
    [Serializable]
    public struct TwoXClaim : IEquatable<TwoXClaim>
    {
        public TwoXClaimType claimType;
        public int completedClaimNumber;
        public int cash;
        public int gold;
        public int diamond;
        public int exp;
        /// <summary>
        /// Two claims are equal when type and completion number match, whatever their amounts, so
        /// list lookups find a claim by that pair.
        /// </summary>
        public bool Equals(TwoXClaim other)
        {
            return other.claimType == claimType && other.completedClaimNumber == completedClaimNumber;
        }
    }

    [Serializable]
    public class TwoXClaimData
    {
        public List<TwoXClaim> pending2XClaims = new List<TwoXClaim>();
    }

}
