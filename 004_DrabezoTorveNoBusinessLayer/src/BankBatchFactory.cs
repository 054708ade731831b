/*
 * Creates, finds, searches and deletes bank batches for the connected user, and moves SEPA batches
 * between statuses. Each insert goes through the batch table adapter; the new id is then read back
 * for the owner and wrapped in a BankBatch. MarkSentByEvidence calls RevertAbandonedBatches first,
 * so a batch replaced by a rerun is already REVERTED before the SENT update looks for CREATED
 * rows. Loading or saving lines goes through SyncCount, which writes the batch again only when its
 * stored transaction count differs from the line count. SearchForGlobal filters all batch rows in
 * memory into a capped list of SearchHit items.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer {
    public class BankBatchFactory : BusinessObject{

        public BankBatchFactory(ConnectedUser aConnectedUser) {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Account, BIC and company number come from the club. Both creation timestamps and the
        /// status-change time are set to Now, the total to zero and the status to CREATED. The
        /// returned batch is the one GetLastBatchId reports for the club id after the insert.
        /// </summary>
        public BankBatch Add(string aName, Club club, string aCreatedBy, BankBatch.BankBatchType aBatchType) {
			using (var ad = TableAdapters.BankBatchTableAdapter) {
				using (SqlConnection connection = this.ConnectedUser.GetConnection()) {
					ad.Insert(aName, club.IBANSepa, club.BICSepa, club.CompanyNumber, Now, Now, aCreatedBy,
						Decimal.Zero, club.Id, (int) aBatchType, BankBatch.BatchStatus.CREATED.ToString(), Now, 0);
					int lastId = (int) DataLayer.DLBankBatches.GetLastBatchId(connection, club.Id);
					return new BankBatch(ConnectedUser, lastId);
				}
			}
		}

        /// <summary>
        /// Same insert as the club overload, but the account fields and the owner are passed in
        /// directly, and the id is read back for aOwnerId.
        /// </summary>
        public BankBatch Add(string aName, string aIban, string aBIC, string aVatNbr, string aCreatedBy, BankBatch.BankBatchType aBatchType, int aOwnerId) {
            using (var ad = TableAdapters.BankBatchTableAdapter) {
                using (SqlConnection connection = this.ConnectedUser.GetConnection()) {
	                ad.Insert(aName, aIban, aBIC, aVatNbr, Now, Now, aCreatedBy, Decimal.Zero, aOwnerId, (int)aBatchType, BankBatch.BatchStatus.CREATED.ToString(), Now, 0);
                    int lastId = (int)DataLayer.DLBankBatches.GetLastBatchId(connection, aOwnerId);
                    return new BankBatch(ConnectedUser, lastId);
                }
            }
        }

        // Sets every still-open SEPA batch that shows evidence of being sent to SENT in one set-based statement,
        // after left-behind batches of interrupted runs have been reverted.
        public int MarkSentByEvidence() {
			// Reverting first matters because the UPDATE below only matches status CREATED. A
			// batch that was just set to REVERTED therefore cannot be marked SENT in the same
			// call.
			RevertAbandonedBatches();
			try {
				using (SqlConnection connection = this.ConnectedUser.GetConnection()) {
					// COL_LENGTH yields NULL when the batch table has no downloaded_on column. In
					// that case the method returns 0 without building or running the update.
					using (SqlCommand colCmd = new SqlCommand(
						"SELECT COL_LENGTH('Member.STBANKBATCH', 'downloaded_on')", connection)) {
						object colLen = colCmd.ExecuteScalar();
						if (colLen == null || colLen is DBNull) {
							return 0;
						}
					}
					// The evidence condition is SQL text from BankBatch written against alias b
					// and appended to the WHERE clause. ExecuteNonQuery then returns how many
					// batches became SENT.
					string sentEvidence = BankBatch.SentEvidenceSql("b");
					using (SqlCommand cmd = new SqlCommand(@"
                UPDATE b
                SET status = 'SENT', last_status_change = dbo.datenow()
                FROM Member.STBANKBATCH b
                WHERE b.batch_type = 0
                  AND b.status = 'CREATED'
                  AND " + sentEvidence, connection)) {
						cmd.CommandTimeout = 120;
						return cmd.ExecuteNonQuery();
					}
				}
			}
			catch (Exception ex) {
				// A failure in the column probe or in the update is logged and reported as zero
				// changes, so callers cannot tell an error from nothing to do.
				ConnectedUser.InsertLoggingError(ex, "BankBatchFactory.MarkSentByEvidence");
				return 0;
			}
		}

        // A SEPA batch still at status CREATED whose payment lines were all offered again in a later batch
        // (created within two days after it, or before its own collection date) was left behind by an
        // interrupted pay job run: set it to REVERTED.
        public int RevertAbandonedBatches() {
			try {
				using (SqlConnection connection = this.ConnectedUser.GetConnection()) {
					// The batch must have at least one type-4 line, so an empty batch never
					// qualifies vacuously. No type-4 line may lack a type-4 line with the same
					// pay_sequence_no in another, later-created SEPA batch. That later batch must
					// be created within two days or before this batch's executed_on, and
					// CountsAsOfferedSql must accept it. Example: batch A is created at 10:00 with
					// sequences 5 and 6. If batch B at 10:40 holds both, A is reverted; if B holds
					// only 5, A stays CREATED.
					using (SqlCommand cmd = new SqlCommand(@"
                UPDATE b
                SET status = 'REVERTED', last_status_change = dbo.datenow()
                FROM Member.STBANKBATCH b
                WHERE b.batch_type = 0
                  AND b.status = 'CREATED'
                  AND EXISTS (SELECT 1 FROM Member.STBANKBATCHLINE l WHERE l.batch_id = b.batch_id AND l.line_type = 4)
                  AND NOT EXISTS (
                        SELECT 1
                        FROM Member.STBANKBATCHLINE l
                        WHERE l.batch_id = b.batch_id
                          AND l.line_type = 4
                          AND NOT EXISTS (
                                SELECT 1
                                FROM Member.STBANKBATCHLINE l2
                                JOIN Member.STBANKBATCH b2 ON b2.batch_id = l2.batch_id
                                WHERE l2.pay_sequence_no = l.pay_sequence_no
                                  AND l2.line_type = 4
                                  AND b2.batch_type = 0
                                  AND b2.batch_id <> b.batch_id
                                  AND b2.created_on > b.created_on
                                  -- the rerun of an interrupted job follows within the hour; a batch that was
                                  -- really sent and whose payments are offered again weeks later stays as it is.
                                  -- Offered again before this batch's own collection date also means replaced:
                                  -- a sent batch is only re-offered after its rejections came back, otherwise every
                                  -- member would pay twice (Riverside 1819 -> 1820 after 2.4 days, Alex 09/10/2026)
                                  AND (b2.created_on < DATEADD(DAY, 2, b.created_on) OR b2.created_on < b.executed_on)
                                  AND " + BankBatch.CountsAsOfferedSql("b2") + "))", connection)) {
						cmd.CommandTimeout = 120;
						int changed = cmd.ExecuteNonQuery();
						// An information entry is logged only when at least one batch changed, so
						// quiet runs leave no log line.
						if (changed > 0) {
							ConnectedUser.InsertLoggingInformation(
								string.Format("{0} left-behind SEPA batch(es) of an interrupted pay job run set to REVERTED", changed),
								"BankBatchFactory.RevertAbandonedBatches");
						}
						return changed;
					}
				}
			}
			catch (Exception ex) {
				ConnectedUser.InsertLoggingError(ex, "BankBatchFactory.RevertAbandonedBatches");
				return 0;
			}
		}

        /// <summary>
		/// The batch of this name this owner already has today and that has not been sent yet (status
		/// UNPAID or PAYING, left by an earlier run of the same job), or null. Lets a rerun of the job
		/// fill up that batch instead of starting a second new one with the same name.
		/// </summary>
		public BankBatch FindUnfinishedSepaBatchToday(string aName, int aOwnerId) {
			using (var ad = TableAdapters.BankBatchTableAdapter) {
				// GetData loads every batch row, and the filter runs in memory. Comparing .Date
				// keeps only batches created on today's calendar day by Now. When several batches
				// match, the highest batch_id is taken.
				DLMember.STBANKBATCHRow row = ad.GetData()
					.Where((DLMember.STBANKBATCHRow r) =>
						r.batch_type == (int) BankBatch.BankBatchType.SEPA
						&& r.owner_id == aOwnerId
						&& !r.Isbatch_nameNull() && r.batch_name == aName
						&& r.created_on.Date == Now.Date
						// UNPAID: created or filled in by a job run; PAYING: a prior export attempt that
						// never reached SENT and left the lines untouched, so a rerun
						// fills this batch instead of opening a new one with the same name
						&& (r.status == BankBatch.BatchStatus.UNPAID.ToString()
						    || r.status == BankBatch.BatchStatus.PAYING.ToString()))
					.OrderByDescending(r => r.batch_id)
					.FirstOrDefault();
				return row == null ? null : new BankBatch(ConnectedUser, row);
			}
		}

		public DLMember.STBANKBATCHDataTable Search(DateTime aFrom, DateTime aTo, int aOwnerId, int aBatchType) {
            DLMember.STBANKBATCHDataTable t = new DLMember.STBANKBATCHDataTable();
            // For a single-club user, owner 0 is passed to FillByDates and the owner filter below
            // is skipped. Otherwise, any rows of other owners that the fill returned are dropped.
            int lOwnerId = ConnectedUser.IsSingleClub ? 0 : aOwnerId;
            using (var ad = TableAdapters.BankBatchTableAdapter) {
                ad.FillByDates(t, aFrom, aTo, lOwnerId, aBatchType);
                
            }

            if (lOwnerId > 0) {
                // ToList takes a snapshot first, because removing rows from the table while
                // enumerating it would throw. The rows are removed outright, not marked deleted.
                foreach (DLMember.STBANKBATCHRow r in t.Where(r => r.owner_id != lOwnerId).ToList()) { 
                    t.RemoveSTBANKBATCHRow(r);
                }
                t.AcceptChanges();
            }
            return t;
        }

        public void Delete(int aBatchId) {
            // Ids of zero or less are ignored without touching the database.
            if (aBatchId <= 0) {
                return;
            }
            using (var ad = TableAdapters.BankBatchTableAdapter) {
                ad.DeleteById(aBatchId);
            }
        }

        public DLMember.STBANKBATCHLINEDataTable GetLines(BankBatch aBatch) {
	        DLMember.STBANKBATCHLINEDataTable t = new DLMember.STBANKBATCHLINEDataTable();
            using (STBANKBATCHLINETableAdapter ad = TableAdapters.BankBatchLineTableAdapter) {
                ad.FillById(t,aBatch.Id);
            }
            // Reading the lines also corrects the batch's CountTransactions when it disagrees with
            // the number of stored lines.
            SyncCount(aBatch, t.Count);
            return t;
        }

        public void SaveLines(BankBatch aBatch, DLMember.STBANKBATCHLINEDataTable aLines) {
	        using (STBANKBATCHLINETableAdapter ad = TableAdapters.BankBatchLineTableAdapter) {
	            ad.Update(aLines);
            }
	        // The count is taken after the adapter update, so it reflects the table as saved.
	        SyncCount(aBatch, aLines.Count);
        }

        // keep the batch's transaction count in step with its lines
        private static void SyncCount(BankBatch aBatch, int aCount) {
	        // Returning early when the counts already match means a plain read writes nothing to
	        // the batch row.
	        if (aBatch.CountTransactions == aCount) {
		        return;
	        }
	        aBatch.CountTransactions = aCount;
	        aBatch.Update();
        }

        /// <summary>
        /// True when an imported batch with this file name already exists.
        /// </summary>
        /// <param name="aFileName">File name only</param>
        public bool ExistsFileName(string aFileName) {
		    using (SqlConnection connection = this.ConnectedUser.GetConnection()) {
			    // A null count is treated as no imported batch with that file name.
			    int? count = (int?)DataLayer.DLBankBatches.CountImportedBatches(connection, aFileName);
			    return count.HasValue && count > 0;
		    }
	    }

        public List<SearchHit> SearchForGlobal(string aQuery, int aLimit) {
            List<SearchHit> list = new List<SearchHit>();
            if (string.IsNullOrWhiteSpace(aQuery)) {
                return list;
            }
            // The text is escaped for a DataTable.Select filter: single quotes are doubled, and [,
            // ], * and % are bracketed so they match literally in LIKE. Example: 50%' becomes
            // 50%'' and then 50[%]''.
            string q = aQuery.Trim().Replace("'", "''");
            q = Regex.Replace(q, @"[\[\]\*%]", "[$0]");
            string filter = "batch_name LIKE '%" + q + "%'";
            int probe;
            // A query that parses as an integer also matches that exact batch_id. The parse uses
            // the trimmed raw text, not the escaped text.
            if (int.TryParse(aQuery.Trim(), out probe)) {
                filter = string.Format("({0}) OR (batch_id = {1})", filter, probe);
            }
            using (var ad = TableAdapters.BankBatchTableAdapter) {
                foreach (DLMember.STBANKBATCHRow r in ad.GetData()
                         .Select(filter).Cast<DLMember.STBANKBATCHRow>()) {
                    // The limit is checked before each add, so a limit of zero or less returns an
                    // empty list.
                    if (list.Count >= aLimit) {
                        break;
                    }

                    // Batches with lines show the line count and the rounded total; batches
                    // without lines show their creation date instead.
                    string subtitle = r.tx_count > 0
                        ? string.Format("{0} lines · {1}", r.tx_count, ConnectedUser.RoundMoneyCurrency(r.total_amount))
                        : r.created_on.ToString("dd-MM-yyyy");
                    list.Add(new SearchHit {
                        Id = r.batch_id.ToString(),
                        Title = r.Isbatch_nameNull() || string.IsNullOrWhiteSpace(r.batch_name)
                            ? string.Format("Batch #{0}", r.batch_id) : r.batch_name,
                        Subtitle = subtitle
                    });
                }
                return list;
            }
        }

    }
}
