/*
 * Exception wrapping a PurchaseFailureReason: the message is the reason's enum name, and the
 * reason itself stays in a public field.
 */
using System;
using UnityEngine.Purchasing;

namespace Pelsara.Mirage.Exceptions
{
    public class PurchaseFailureException : Exception
    {    	
        public PurchaseFailureReason reason;

        public PurchaseFailureException(PurchaseFailureReason failureReason) : base(failureReason.ToString())
    	{                    
            this.reason = failureReason;
    	}
    }
}
