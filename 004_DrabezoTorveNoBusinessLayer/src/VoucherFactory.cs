/*
 * Creates and stores vouchers with 13-digit EAN-13 style numbers and gives bulk read and save
 * access to the voucher table. AddNew asks GenerateNumber for a free number. GenerateNumber reads
 * the highest used sequence for the current month's prefix, builds a candidate through BuildNumber
 * and CalculateCheckSum, and checks that the number is not taken. The insert is retried with a
 * fresh number on duplicate-key errors. UpdateTable merges redemption dates from the database into
 * edited rows before saving the whole table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class VoucherFactory : BusinessObject
    {
        /// <summary>
        /// Total insert tries in AddNew, counting the first one.
        /// </summary>
        private const int MaxInsertAttempts = 5;

        /// <summary>
        /// Two digits placed after the year-month in every number.
        /// </summary>
        private const string VoucherType = "88";
        /// <summary>
        /// Highest four-digit sequence; a block whose last used sequence is 9999 is full.
        /// </summary>
        private const int MaxSequence = 9999;

        /// <summary>
        /// Blocks 81 to 99 are tried after the classic range. Classic block digits come from the
        /// sequence modulo 81, so they stay at 80 or below and never overlap these blocks.
        /// </summary>
        private const int FirstOverflowBlock = 81;
        private const int LastOverflowBlock = 99;

        public VoucherFactory(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        public long AddNew(string aCreatedBy, string aNote, DateTime aValidFrom, DateTime aValidTo, int aItemId, bool aSingleUse, bool aMonday, bool aTuesday, bool aWednesday, bool aThursday, bool aFriday, bool aSaturday, bool aSunday, int aOwnerId)
        {
            // Counts tries for the catch filter. SQL Server errors 2601 and 2627 are unique index
            // and unique constraint violations, and they are the only errors retried.
            int lAttempt = 1;
            while (true)
            {
                long lNumber = GenerateNumber("API");
                try
                {
                    using (DLPosTableAdapters.STVOUCHERTableAdapter ta = TableAdapters.VoucherTableAdapter)
                    {
                        // Returns the number only once the row is inserted; any other exception
                        // leaves the loop at once.
                        ta.Insert(lNumber, aItemId, 1, Now, aCreatedBy, aSingleUse, null, aNote, aValidFrom, aValidTo, aOwnerId, aMonday, aTuesday, aWednesday, aThursday, aFriday, aSaturday, aSunday);
                        return lNumber;
                    }
                }
                catch (Microsoft.Data.SqlClient.SqlException ex) when ((ex.Number == 2601 || ex.Number == 2627) && lAttempt < MaxInsertAttempts)
                {
                    // Unique-index race: another voucher landed on this
                    // number between GenerateNumber's MAX-read and the
                    // INSERT. Loop and pick the next candidate.
                }
                // Reached only after a duplicate-key error. When the fifth try also collides, the
                // catch filter fails and the SqlException reaches the caller.
                lAttempt++;
            }
        }

        public List<Voucher> GetAll()
        {
            using (DLPosTableAdapters.STVOUCHERTableAdapter ta = TableAdapters.VoucherTableAdapter)
            {
                // Loads the whole table and wraps each row, highest id first.
                return ta.GetData().Cast<DLPos.STVOUCHERRow>().OrderByDescending(r => r.voucher_id).Select(r => new Voucher(ConnectedUser, r)).ToList();
            }
        }

        public DLPos.STVOUCHERDataTable GetTable()
        {
            using (DLPosTableAdapters.STVOUCHERTableAdapter ta = TableAdapters.VoucherTableAdapter)
            {
                return ta.GetData();
            }
        }

        // For modified rows whose used_on was not touched, the value stored
        // in the database wins, so a redemption made in the meantime is not
        // overwritten when the table is saved.
        public void UpdateTable(DLPos.STVOUCHERDataTable aTable)
        {
            using (DLPosTableAdapters.STVOUCHERTableAdapter ta = TableAdapters.VoucherTableAdapter)
            {
                foreach (DLPos.STVOUCHERRow lRow in aTable.Rows)
                {
                    // Only edited rows are merged; new and deleted rows go to the save unchanged.
                    if (lRow.RowState != DataRowState.Modified)
                        continue;

                    // Compares the original and current values, so two nulls count as equal and a
                    // redemption date set or cleared by the user is left as the user made it.
                    bool lUsedOnUnchanged = object.Equals(lRow["used_on", System.Data.DataRowVersion.Original],
                                                          lRow["used_on", System.Data.DataRowVersion.Current]);

                    if (lUsedOnUnchanged)
                    {
                        try
                        {
                            // Looks up by the original number, so the database row is found even
                            // if the number was edited.
                            DLPos.STVOUCHERDataTable lDbSnapshot = ta.GetDataByNbr((long)lRow["voucher_nbr", System.Data.DataRowVersion.Original]);
                            if (lDbSnapshot.Rows.Count == 0)
                                continue;
                            DLPos.STVOUCHERRow lDbRow = (DLPos.STVOUCHERRow)lDbSnapshot.Rows[0];
                            if (!lDbRow.Isused_onNull())
                            {
                                // Copies the stored redemption date when the row has none or a
                                // different one; a null date in the database never clears the
                                // local value.
                                if (lRow.Isused_onNull() || lRow.used_on != lDbRow.used_on)
                                    lRow.used_on = lDbRow.used_on;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed lookup is logged and the row is still saved as edited.
                            InsertLoggingError(ex, "UpdateTable", "");
                        }
                    }
                }

                // One save for the whole table after all rows are merged.
                ta.Update(aTable);
            }
        }

        public bool HasVoucherExist(long aVoucherNbr)
        {
            using (DLPosTableAdapters.STVOUCHERTableAdapter ta = TableAdapters.VoucherTableAdapter)
            {
                return ta.GetDataByVoucherNbr(aVoucherNbr).Rows.Count > 0;
            }
        }

        private int CalculateCheckSum(string aBarcodeText)
        {
            int lEvenSum = 0;
            int lOddSum = 0;
            // The 12 data digits are read from right to left, starting at index 11.
            int lPos = 11;  // position in barcode text

            try
            {
                // The rightmost digit is loop step 1, an odd position, so it gets weight 3 as
                // EAN-13 requires.
                for (int i = 1; i <= 12; i++)
                {
                    if (i % 2 == 0)  // even positions
                        lEvenSum += aBarcodeText[lPos] - 48;  // converts character digit to integer value
                    else  // odd positions
                        lOddSum += aBarcodeText[lPos] - 48;  // converts character digit to integer value

                    lPos--;
                }

                int lTotalSum = lEvenSum + 3 * lOddSum;
                // e.g. '000000000001': odd sum 1, total 3, check digit (10 - 3) % 10 = 7; a total
                // ending in 0 gives 0.
                return (10 - (lTotalSum % 10)) % 10;  // return check digit value
            }
            catch
            {
                // Text shorter than 12 characters throws while indexing and yields -1.
                return -1;
            }
        }

        // Pick the next free voucher number for today's YYMM + type-prefix
        // bucket. Tries the classic range first, then walks the overflow
        // blocks in order until one yields a free number.
        public long GenerateNumber(string aFrom)
        {
            // Year-month plus type give the first six digits, shared by every number made this
            // month.
            string lDatePart = DateTime.Today.ToString("yyMM") + VoucherType;

            using (SqlConnection lConn = ConnectedUser.GetConnection())
            {
                // Walk the classic block range.
                int lCandidateBase = 1;
                string lRawMax = DLVouchers.SelectNextEAN13(lConn, lDatePart + "%");
                // The first four characters of the query result are read as the highest sequence
                // used. A null, short or non-numeric result starts the sequence at 1.
                if (lRawMax != null && lRawMax.Length >= 4 && int.TryParse(lRawMax.Substring(0, 4), out int lMaxLabel))
                    lCandidateBase = lMaxLabel + 1;

                // A candidate past 9999, or one already taken, sends the search on to the overflow
                // blocks.
                if (lCandidateBase <= MaxSequence)
                {
                    long lNum = BuildNumber(ClassicBlock(lCandidateBase), lCandidateBase);
                    if (!HasVoucherExist(lNum))
                        return lNum;
                }

                // Each overflow block has its own sequence, looked up with the block digits added
                // to the prefix.
                for (int lOverflowBlock = FirstOverflowBlock; lOverflowBlock <= LastOverflowBlock; lOverflowBlock++)
                {
                    string lBlock = lOverflowBlock.ToString();
                    int lBlockBase = 1;
                    string lRawBlock = DLVouchers.SelectNextEAN13(lConn, lDatePart + lBlock + "%");
                    if (lRawBlock != null && lRawBlock.Length >= 4 && int.TryParse(lRawBlock.Substring(0, 4), out int lBlockMax))
                        lBlockBase = lBlockMax + 1;

                    // A full block is skipped without building a number.
                    if (lBlockBase > MaxSequence)
                        continue;

                    long lNum = BuildNumber(lBlock, lBlockBase);
                    if (!HasVoucherExist(lNum))
                        return lNum;
                }

                // Reached when every block is full or its next number is taken, so no number can
                // be issued this month.
                throw new BLException(ReturnCodes.VoucherNumberNotAvailable);
            }
        }

        /// <summary>
        /// Block digits for the classic range come from the sequence: e.g. 5 gives '05', 100 gives
        /// '19' (100 % 81) and 81 gives '00'.
        /// </summary>
        private static string ClassicBlock(int aSequence)
            => (aSequence % FirstOverflowBlock).ToString().PadLeft(2, '0');

        // Build the full 13-digit voucher number: YYMM + type + block +
        // 4-digit sequence + EAN-13 check digit.
        private long BuildNumber(string aBlock, int aSequence)
        {
            string lDatePart = DateTime.Today.ToString("yyMM") + VoucherType;
            // Sequence padded to four digits, e.g. 42 becomes '0042'.
            string lSeq = aSequence.ToString().PadLeft(4, '0');

            string lCheckTarget = lDatePart + aBlock + lSeq;
            int lCheckDigit = CalculateCheckSum(lCheckTarget);
            // A failed checksum (-1) is written as 0 so the number keeps 13 digits.
            if (lCheckDigit < 0)
                lCheckDigit = 0;

            // 6 prefix digits + 2 block + 4 sequence + 1 check = 13 digits, which fits in a long.
            return long.Parse(lDatePart + aBlock + lSeq + lCheckDigit.ToString());
        }
    }
}
