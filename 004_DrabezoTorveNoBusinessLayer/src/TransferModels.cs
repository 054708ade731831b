/*
 * Result types for processing a bank batch. BankBatchProcessedModel carries two flags, a return
 * message, log text and two line lists, all starting empty: paid lines as PaidLine and unpaid
 * lines as UnpaidLine. Both line types take every value through their constructor. When no
 * creation time is given, they stamp DateTime.Now at the moment of construction.
 */
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer {
    public class BankBatchProcessedModel {
        public bool Processed { get; set; }

        public bool Empty { get; set; }

        public string ReturnMessage { get; set; }

        /// <summary>
        /// The collections are initialised here so callers can add entries without checking for
        /// null first.
        /// </summary>
        public List<string> Logging { get; set; } = new List<string>();

        public List<PaidLine> PaidLines { get; set; } = new List<PaidLine>();

        public List<UnpaidLine> UnpaidLines { get; set; } = new List<UnpaidLine>();
    }

    public class UnpaidLine
    {
        public int PaySequence;
        public int Transaction;
        public string Reason = "";
        public decimal Amount;
        /// <summary>
        /// OwnerId may be null, so unlike other values it has no zero default.
        /// </summary>
        public int? OwnerId; 
        public string UniqueId = "";
        public string CounterPartName = "";
        public string TransactionCode = "";
        public DateTime? CreatedAt;
        public string Iban = "";
        
        public UnpaidLine(int aPaySequence, int aTransaction, string aReason, decimal aAmount, int? ownerId, string uniqueId, string counterPartName = "", string transactionCode = "", DateTime? createdAt = null, string iban = "")
        {
            PaySequence = aPaySequence;
            Transaction = aTransaction;
            Reason = aReason;
            Amount = aAmount;
            OwnerId = ownerId;
            UniqueId = uniqueId;
            CounterPartName = counterPartName;
            TransactionCode = transactionCode;
            // Without a createdAt argument, the line gets the local current time, so CreatedAt is
            // set right after construction.
            CreatedAt = createdAt ?? DateTime.Now;
            Iban = iban;
        }
    }

    public class PaidLine {
        public int PaySequence;
        public int MemberId;
        public string Reason = "";
        public decimal Amount;
        public string BIC;
        public string IBAN;
        public string PaymentStatus = "";
        public BankBatch.BankBatchLineType LineType;
        public int? OwnerId;
        public string UniqueId = "";
        public string CounterPartName = "";   
        public string TransactionCode = "";
        public DateTime? CreatedAt;

        public PaidLine(int aPaySequence, int aMemberId, string aReason, decimal aAmount, string aIban, string aBic, BankBatch.BankBatchLineType aType, int? ownerId, string uniqueId, string counterPartName = "", string transactionCode = "", DateTime? createdAt = null)
        {
            PaySequence = aPaySequence;
            MemberId = aMemberId;
            Reason = aReason;
            Amount = aAmount;
            IBAN = aIban;
            BIC = aBic;
            LineType = aType;
            OwnerId = ownerId;
            UniqueId = uniqueId;
            CounterPartName = counterPartName;
            TransactionCode = transactionCode;
            // Like UnpaidLine, a missing creation time falls back to the local time at
            // construction.
            CreatedAt = createdAt ?? DateTime.Now;
        }
    }
}
