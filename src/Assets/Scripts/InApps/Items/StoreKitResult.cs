/*
 * Carries the result of a successful store transaction. A base type holds the transaction id and a
 * restored flag, and the subclasses add a receipt and fields for one store: a signature and
 * purchase token for Google Play, and a user id for Amazon. Callers such as the editor handler
 * pass the base type directly.
 */
using UnityEngine;

namespace Assets.Scripts.InApps.Items
{
    public class InAppSuccessTransactionData
    {
        public InAppSuccessTransactionData()
        {
            // Starts with an empty id rather than null and with restored set to false, so readers
            // of a default instance get a usable string.
            this.TransactionId = string.Empty;
            this.Restored = false;
        }

        public string TransactionId
        {
            get;
            set;
        }

        public bool Restored
        {
            get;
            set;
        }
    }

    public class IOSInAppSuccessTransactionData : InAppSuccessTransactionData
    {
        public IOSInAppSuccessTransactionData()
        {
            // The receipt starts as null until the code that builds the object sets it.
            this.Receipt = null;
        }

        public string Receipt
        {
            get;
            set;
        }
    }

    public class GooglePlayInAppSuccessTransactionData : InAppSuccessTransactionData
    {
        public GooglePlayInAppSuccessTransactionData()
        {
            // All three Google Play fields start as null and must be set by the creator of the
            // object.
            this.Receipt = null;
            this.Signature = null;
            this.PurchaseToken = null;
        }

        public string Receipt
        {
            get;
            set;
        }

        public string Signature
        {
            get;
            set;
        }

        public string PurchaseToken
        {
            get;
            set;
        }
    }

    public class AmazonInAppSuccessTransactionData : InAppSuccessTransactionData
    {
        public AmazonInAppSuccessTransactionData()
        {
            this.Receipt = null;
            this.UserId = null;
        }

        public string Receipt
        {
            get;
            set;
        }

        public string UserId
        {
            get;
            set;
        }
    }
}
