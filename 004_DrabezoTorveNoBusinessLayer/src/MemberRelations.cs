/*
 * Reads, classifies and changes the connections between member accounts. A connection is stored
 * either as a billing parent link (parent_member_id on the member row) or as a plain row in the
 * link table. An optional relation table holds the chosen type from one side. GetRelations merges
 * all of these and guesses a type from age and company data when none is stored. Link, ChangeType
 * and Unlink change the underlying link through Member and MemberLinks, then keep the relation
 * table in step through SetType and ClearType. SearchCandidates serves the user's search and also
 * Link's check that a target account is allowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{

/// <summary>
/// Instance methods open their connections through the ConnectedUser given to the constructor; the
/// static helpers use no state.
/// </summary>
public class MemberRelations : BusinessObject
{

   public MemberRelations(ConnectedUser aConnectedUser)
   {
       ConnectedUser = aConnectedUser;
   }

   /// <summary>Mirror of a link type: the same connection viewed from the other account.</summary>
   public static MemberRelationType Inverse(MemberRelationType aType)
   {
       // Partner, Other and any other value map to themselves, so applying Inverse twice always
       // gives back the original type.
       switch (aType)
       {
           case MemberRelationType.Child: return MemberRelationType.Parent;
           case MemberRelationType.Parent: return MemberRelationType.Child;
           case MemberRelationType.Employee: return MemberRelationType.Company;
           case MemberRelationType.Company: return MemberRelationType.Employee;
       }
       return aType;
   }

   public static int SortOrder(MemberRelationType aType)
   {
       // Display rank used at the end of GetRelations; any type not listed ranks last.
       switch (aType)
       {
           case MemberRelationType.Child: return 0;
           case MemberRelationType.Parent: return 1;
           case MemberRelationType.Partner: return 2;
           case MemberRelationType.Employee: return 3;
           case MemberRelationType.Company: return 4;
           default: return 5;
       }
   }

   public static bool IsBillingType(MemberRelationType aType)
   {
       // The four asymmetric types; Partner and Other are not billing types here, although Link
       // can still store a paying Partner as a parent link.
       return aType == MemberRelationType.Child || aType == MemberRelationType.Employee || aType == MemberRelationType.Parent
           || aType == MemberRelationType.Company;
   }

   /// <summary>True when the other account is the dependent side of the type (child/employee).</summary>
   public static bool OtherIsChild(MemberRelationType aType)
   {
       // Parent and Company give false, so for a billing type this also decides which account Link
       // makes the child.
       return aType == MemberRelationType.Child || aType == MemberRelationType.Employee;
   }

   public List<MemberRelation> GetRelations(int aMemberId)
   {
       // Src is the query branch that found the row: 1 the member's billing parent, 2 a billing
       // child, 3 a link row owned by the member, 4 a link row owned by the other account.
       List<(int MemberId,int Src,string Name,DateTime? Birthday,bool Company)> lRawLinks = new List<(int, int, string, DateTime?, bool)>();
       DateTime? lMemberBirthday = null;
       bool lMemberCompany = false;
       Dictionary<int,MemberRelationType> lTyped = new Dictionary<int, MemberRelationType>(); //other member id => type (normalised to aMemberId's perspective)
       // One round trip returns up to three result sets: linked accounts, the member's own
       // birthday and company fields, and the stored types, the last only when the relation table
       // exists.
       using (SqlConnection lConnection = ConnectedUser.GetConnection())
       {
           //Every linked account, whichever end of the link the account is on.
           using (SqlCommand lCommand = new SqlCommand(@"
SELECT x.member_id, x.src, LTRIM(RTRIM(ISNULL(o.surname, '') + ' ' + ISNULL(o.name, ''))), o.birthday,
       ISNULL(o.company_name, ''), ISNULL(o.fin_vat_nbr, ''), ISNULL(o.surname, '')
FROM (
    SELECT m.parent_member_id AS member_id, 1 AS src FROM Member.STMEMBER m WHERE m.member_id = @member_id AND m.parent_member_id IS NOT NULL
    UNION ALL
    SELECT c.member_id, 2 FROM Member.STMEMBER c WHERE c.parent_member_id = @member_id
    UNION ALL
    SELECT l.linked_member_id, 3 FROM Member.STMEMBERLINK l WHERE l.member_id = @member_id
    UNION ALL
    SELECT l.member_id, 4 FROM Member.STMEMBERLINK l WHERE l.linked_member_id = @member_id
) x
JOIN Member.STMEMBER o ON o.member_id = x.member_id
WHERE x.member_id <> @member_id;

SELECT birthday, ISNULL(company_name, ''), ISNULL(fin_vat_nbr, ''), ISNULL(surname, '') FROM Member.STMEMBER WHERE member_id = @member_id;

IF OBJECT_ID('Member.STMEMBERRELATION', 'U') IS NOT NULL
    EXEC sp_executesql N'SELECT member_id, related_member_id, relation_type FROM Member.STMEMBERRELATION WHERE member_id = @m OR related_member_id = @m',
        N'@m int', @m = @member_id;", lConnection) { CommandTimeout = 30 })
           {
               lCommand.Parameters.AddWithValue("@member_id", aMemberId);
               using (SqlDataReader lReader = lCommand.ExecuteReader())
               {
                   while (lReader.Read())
                       lRawLinks.Add((lReader.GetInt32(0), lReader.GetInt32(1), lReader.GetString(2),
                           lReader.IsDBNull(3) ? (DateTime?)null : lReader.GetDateTime(3),
                           IsCompany(lReader.GetString(4), lReader.GetString(5), lReader.GetString(6))));
                   // With no row for the member, the birthday stays null and the company flag
                   // stays false.
                   if (lReader.NextResult() && lReader.Read())
                   {
                       lMemberBirthday = lReader.IsDBNull(0) ? (DateTime?)null : lReader.GetDateTime(0);
                       lMemberCompany = IsCompany(lReader.GetString(1), lReader.GetString(2), lReader.GetString(3));
                   }
                   // The third set is absent when the relation table does not exist; lTyped then
                   // stays empty and every type is guessed or set to Other.
                   if (lReader.NextResult())
                       while (lReader.Read())
                       {
                           int lFrom = lReader.GetInt32(0); //rows read from the perspective of lFrom
                           int lTo = lReader.GetInt32(1);
                           MemberRelationType lType = (MemberRelationType)lReader.GetByte(2);
                           // SetType stores the inverse of how member_id sees related_member_id,
                           // so a row written from this member's side is inverted back. A row from
                           // the other side already says how this member sees the other. Example:
                           // A sets B as Child, which stores (A, B, Parent); reading for A gives
                           // Child, and reading for B gives Parent.
                           if (lFrom == aMemberId) lTyped[lTo] = Inverse(lType);
                           else lTyped[lFrom] = lType;
                       }
               }
           }
       }

       int? lMemberAge = Age(lMemberBirthday);
       List<MemberRelation> lResult = new List<MemberRelation>();
       // Ordering by source lets the billing links (1, 2) win over plain link rows for the same
       // account, because the Any check keeps only the first row per account.
       foreach (var lRow in lRawLinks.OrderBy(r => r.Src))
       {
           if (lResult.Any(r => r.MemberId == lRow.MemberId))
               continue; //already resolved by another link
           int? lOtherAge = Age(lRow.Birthday);
           // Only sources 1 and 2 are billing parent links.
           bool lBilling = lRow.Src <= 2;
           MemberRelationType lType;
           bool lTyped2Sided = false;
           // A stored type is used for a plain link, for a non-billing type, or when its direction
           // matches the parent link: Child or Employee for source 2, Parent or Company for source
           // 1. A stored type that contradicts that direction is ignored, and the type is guessed.
           if (lTyped.TryGetValue(lRow.MemberId, out MemberRelationType lStored) && (!lBilling || !IsBillingType(lStored)
               || lRow.Src == 2 == OtherIsChild(lStored)))
           {
               lType = lStored;
               lTyped2Sided = true;
           }
           else
           {
               // The parent-side arguments come from whichever account holds the billing parent
               // role: the other account for source 1, this member for source 2. Plain links
               // without a usable stored type become Other.
               switch (lRow.Src)
               {
                   case 1: lType = Guess(lRow.Company, lMemberAge, lOtherAge, true); break; //member's parent
                   case 2: lType = Guess(lMemberCompany, lOtherAge, lMemberAge, false); break; //member's child
                   default: lType = MemberRelationType.Other; break;
               }
           }
           // An empty name falls back to "#" plus the id, and an unknown age is reported as 0.
           // Typed tells ChangeType whether the type came from the relation table.
           lResult.Add(new MemberRelation
           {
               MemberId = lRow.MemberId,
               Name = lRow.Name.Length > 0 ? lRow.Name : "#" + lRow.MemberId,
               Type = lType,
               Billing = lBilling,
               IsParentLink = lRow.Src == 1,
               Typed = lTyped2Sided,
               Age = lOtherAge ?? 0
           });
       }
       return lResult.OrderBy(r => SortOrder(r.Type)).ThenBy(r => r.Name, StringComparer.CurrentCultureIgnoreCase).ToList();
   }

   /// <summary>
   /// Decides how the parent sees the child (Employee or Child) and inverts it when the other
   /// account is the parent. Null ages make the comparisons false. Example: child 12 gives Child
   /// because 12 &lt; 18. Child 30 with parent 45 gives Other, since 45 &lt; 30 + 16.
   /// </summary>
   private static MemberRelationType Guess(bool aParentCompany, int? aChildAge, int? aParentAge, bool aOtherIsParent)
   {
       MemberRelationType lType;
       if (aParentCompany)
           lType = MemberRelationType.Employee;
       else if ((aChildAge >= 0 && aChildAge < 18) || (aChildAge != null && aParentAge != null && aParentAge >= aChildAge + 16))
           lType = MemberRelationType.Child;
       else
           return MemberRelationType.Other; //ambiguous - the person picks
       return aOtherIsParent ? Inverse(lType) : lType;
   }

   private static bool IsCompany(string aCompanyName, string aVat, string aFirstName)
   {
       // A VAT number alone makes a company; otherwise a company name is needed with aFirstName
       // blank, and GetRelations passes the surname column there.
       return aVat.Trim().Length > 0 || (aCompanyName.Trim().Length > 0 && aFirstName.Trim().Length == 0);
   }

   private int? Age(DateTime? aBirthday)
   {
       // Birthdays in or before 1900 count as unknown.
       if (aBirthday == null || aBirthday.Value.Year <= 1900)
           return null;
       DateTime lNow = ConnectedUser.Now.Date;
       int lAge = lNow.Year - aBirthday.Value.Year;
       // Subtract one when this year's birthday is still ahead. Example: born in September,
       // checked in March fourteen calendar years later: 14 minus 1 is 13.
       if (aBirthday.Value.Date > lNow.AddYears(-lAge))
           lAge--;
       // Negative ages and ages of 110 or more are treated as unknown.
       return (lAge < 0 || lAge >= 110) ? null : (int?)lAge;
   }

   /// <summary>Sets how person A sees the connection to person B (mirrored internally).</summary>
   public void SetType(int aMemberId, int aOtherId, MemberRelationType aOtherType, string aBy)
   {
       // Does nothing when the relation table is missing. Otherwise, in one transaction, it
       // updates or inserts the row from this member's side under range locks, so concurrent calls
       // cannot both insert, and deletes the reverse row. XACT_ABORT rolls everything back on an
       // error.
       using (SqlConnection lConnection = ConnectedUser.GetConnection())
           using (SqlCommand lCommand = new SqlCommand(@"
IF OBJECT_ID('Member.STMEMBERRELATION', 'U') IS NOT NULL
    EXEC sp_executesql N'
        SET XACT_ABORT ON;
        BEGIN TRAN;
        UPDATE Member.STMEMBERRELATION WITH (UPDLOCK, SERIALIZABLE) SET relation_type = @t, created_on = @now, created_by = @by
        WHERE member_id = @m AND related_member_id = @o;
        IF @@ROWCOUNT = 0
            INSERT INTO Member.STMEMBERRELATION (member_id, related_member_id, relation_type, created_on, created_by) VALUES (@m, @o, @t, @now, @by);
        DELETE FROM Member.STMEMBERRELATION WHERE member_id = @o AND related_member_id = @m;
        COMMIT;',
        N'@m int, @o int, @t tinyint, @now datetime, @by nvarchar(100)', @m = @member_id, @o = @other_id, @t = @type, @now = @now, @by = @by;", lConnection) { CommandTimeout = 30 })
           {
               lCommand.Parameters.AddWithValue("@member_id", aMemberId);
               lCommand.Parameters.AddWithValue("@other_id", aOtherId);
               // The inverse is stored; GetRelations inverts it back when reading from this
               // member's side.
               lCommand.Parameters.AddWithValue("@type", (byte)Inverse(aOtherType));
               lCommand.Parameters.AddWithValue("@now", ConnectedUser.Now);
               // Null becomes empty, and anything longer than 100 characters is cut to fit the
               // nvarchar(100) parameter.
               lCommand.Parameters.AddWithValue("@by", (aBy ?? string.Empty).Length <= 100 ? (aBy ?? string.Empty) : aBy.Substring(0, 100));
               lCommand.ExecuteNonQuery();
           }
   }

   public void ClearType(int aMemberId, int aOtherId)
   {
       // Removes the type row in both directions; a no-op when the relation table is missing.
       using (SqlConnection lConnection = ConnectedUser.GetConnection())
           using (SqlCommand lCommand = new SqlCommand(@"
IF OBJECT_ID('Member.STMEMBERRELATION', 'U') IS NOT NULL
    EXEC sp_executesql N'DELETE FROM Member.STMEMBERRELATION WHERE (member_id = @m AND related_member_id = @o) OR (member_id = @o AND related_member_id = @m)',
        N'@m int, @o int', @m = @member_id, @o = @other_id;", lConnection) { CommandTimeout = 30 })
           {
               lCommand.Parameters.AddWithValue("@member_id", aMemberId);
               lCommand.Parameters.AddWithValue("@other_id", aOtherId);
               lCommand.ExecuteNonQuery();
           }
   }

   /// <summary>Accounts matching a search text, excluding the account itself and - for billing types -
   /// accounts that are already on the other account's invoices. Empty list when the search is too short.</summary>
   public List<(int MemberId,string Name,DateTime? Birthday,string City)> SearchCandidates(int aMemberId, string aSearch, MemberRelationType aType, int aTop = 8)
   {
       List<(int,string,DateTime?,string)> lResult = new List<(int,string,DateTime?,string)>();
       aSearch = (aSearch ?? string.Empty).Trim();
       // A single non-digit character returns nothing; a single digit passes because it can be an
       // exact id.
       if (aSearch.Length == 0 || (aSearch.Length < 2 && !aSearch.All(char.IsDigit)))
           return lResult;
       string lBillingFilter;
       // For non-billing types, accounts already connected either way, by parent link or by link
       // row, are left out.
       if (!IsBillingType(aType))
           lBillingFilter = @"
  AND NOT EXISTS (SELECT 1 FROM Member.STMEMBER x WHERE (x.member_id = m.member_id AND x.parent_member_id = @member_id) OR (x.member_id = @member_id AND x.parent_member_id = m.member_id))
  AND NOT EXISTS (SELECT 1 FROM Member.STMEMBERLINK l WHERE (l.member_id = @member_id AND l.linked_member_id = m.member_id) OR (l.member_id = m.member_id AND l.linked_member_id = @member_id))";
       else if (OtherIsChild(aType))
           lBillingFilter = @"
  AND m.parent_member_id IS NULL
  AND m.member_id <> ISNULL((SELECT parent_member_id FROM Member.STMEMBER WHERE member_id = @member_id), 0)
  AND NOT EXISTS (SELECT 1 FROM Member.STMEMBER c WHERE c.parent_member_id = m.member_id)";
       else
           lBillingFilter = @"
  AND m.parent_member_id IS NULL
  AND NOT EXISTS (SELECT 1 FROM Member.STMEMBER c WHERE c.member_id = m.member_id AND c.parent_member_id = @member_id)";
       //Exact id first so a known number beats surname look-alikes.
       string lSql = @"
SELECT TOP (@top) m.member_id, LTRIM(RTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, ''))), m.birthday, ISNULL(m.city, '')
FROM Member.STMEMBER m
WHERE m.member_id <> @member_id
  AND (m.member_id = @id
       OR (ISNULL(m.surname, '') + ' ' + ISNULL(m.name, '')) COLLATE Latin1_General_CI_AI LIKE @like
       OR (ISNULL(m.name, '') + ' ' + ISNULL(m.surname, '')) COLLATE Latin1_General_CI_AI LIKE @like
       OR ISNULL(m.company_name, '') COLLATE Latin1_General_CI_AI LIKE @like)" + lBillingFilter + @"
ORDER BY CASE WHEN m.member_id = @id THEN 0 ELSE 1 END, m.surname, m.name";
       using (SqlConnection lConnection = ConnectedUser.GetConnection())
           using (SqlCommand lCommand = new SqlCommand(lSql, lConnection) { CommandTimeout = 30 })
           {
               lCommand.Parameters.AddWithValue("@member_id", aMemberId);
               lCommand.Parameters.AddWithValue("@top", aTop);
               // When the search is not a whole number, -1 is passed as @id.
               lCommand.Parameters.AddWithValue("@id", int.TryParse(aSearch, out int lId) ? lId : -1);
               // LIKE wildcards are bracketed so they match literally; "[" is escaped first so the
               // brackets added afterwards are not escaped again.
               lCommand.Parameters.AddWithValue("@like", "%" + aSearch.Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]") + "%");
               using (SqlDataReader lReader = lCommand.ExecuteReader())
                   while (lReader.Read())
                       lResult.Add((lReader.GetInt32(0), lReader.GetString(1), lReader.IsDBNull(2) ? (DateTime?)null : lReader.GetDateTime(2), lReader.GetString(3)));
           }
       return lResult;
   }

   /// <summary>Links two accounts. Asymmetric types set the billing parent link, so members actions
   /// (invoices, payments, collections) apply to both automatically.</summary>
   /// <returns>False when the link could not be created (already linked for a billing type,
   /// or a parent link that would create a loop).</returns>
   public bool Link(int aMemberId, int aOtherId, MemberRelationType aOtherType, string aBy, bool aPays = false)
   {
       // An account cannot be linked to itself.
       if (aMemberId == aOtherId)
           return false;
       // aPays counts only for Partner; a paying partner is stored as a billing parent link with
       // the other account as child.
       bool lPays = aPays && aOtherType == MemberRelationType.Partner;
       if (IsBillingType(aOtherType) || lPays)
       {
           // If the other becomes the child, this member must have no parent. If the other becomes
           // the parent, this member must have neither a parent nor children. A paying partner is
           // checked against the Child filter.
           bool lOtherIsChild = lPays || OtherIsChild(aOtherType);
           //Asymmetric linking allows a single parent only.
           using (Member lMember = new Member(ConnectedUser, aMemberId, false, 0))
               if (lOtherIsChild ? lMember.HasParentMemberId : (lMember.HasParentMemberId || lMember.CountChildMembers > 0))
                   return false;
           //The candidate query rules out loops and existing links.
           if (!SearchCandidates(aMemberId, aOtherId.ToString(), lPays ? MemberRelationType.Child : aOtherType, 1).Any(c => c.MemberId == aOtherId))
               return false;
           // ParentMemberId is set on whichever account becomes the child.
           using (Member lMember = new Member(ConnectedUser, lOtherIsChild ? aOtherId : aMemberId, false, 0))
           {
               lMember.ParentMemberId = lOtherIsChild ? aMemberId : aOtherId;
               lMember.Update(aBy);
           }
       }
       else
       {
           // A plain link is checked the same way, stored as a link row owned by this member and
           // written to both accounts' history.
           if (!SearchCandidates(aMemberId, aOtherId.ToString(), aOtherType, 1).Any(c => c.MemberId == aOtherId))
               return false;
           MemberLinks lLinks = new MemberLinks(ConnectedUser, aMemberId, false);
           lLinks.AddNew(aOtherId, string.Empty, aBy);
           lLinks.Update();
           LogPlainLink(aMemberId, aOtherId, true, aBy);
       }
       // The chosen type is recorded for both kinds of link.
       SetType(aMemberId, aOtherId, aOtherType, aBy);
       return true;
   }

   /// <summary>Types a person can choose for this connection, in button order.</summary>
   public static MemberRelationType[] TypesFor(MemberRelation aRelation)
   {
       // IsParentLink means the other account is this member's billing parent, so only parent-side
       // types are offered.
       if (aRelation.Billing)
           return aRelation.IsParentLink
               ? new[] { MemberRelationType.Parent, MemberRelationType.Company, MemberRelationType.Partner, MemberRelationType.Other }
               : new[] { MemberRelationType.Child, MemberRelationType.Employee, MemberRelationType.Partner, MemberRelationType.Other };
       return new[] { MemberRelationType.Partner, MemberRelationType.Other };
   }

   public bool ChangeType(int aMemberId, int aOtherId, MemberRelationType aOtherType, string aBy)
   {
       // Reloads the connections to make sure the link exists and the new type fits how it is
       // stored. Only the relation table changes, never the link itself.
       MemberRelation lCurrent = GetRelations(aMemberId).FirstOrDefault(r => r.MemberId == aOtherId);
       if (lCurrent == null || !TypesFor(lCurrent).Contains(aOtherType))
           return false;
       // Nothing is written when the same type is already stored.
       if (lCurrent.Type == aOtherType && lCurrent.Typed)
           return true;
       SetType(aMemberId, aOtherId, aOtherType, aBy);
       return true;
   }

   /// <summary>Removes the connection regardless of how it is stored.</summary>
   public bool Unlink(int aMemberId, int aOtherId, string aBy)
   {
       bool lRemoved = false;
       using (Member lMember = new Member(ConnectedUser, aMemberId, false, 0))
       using (Member lOther = new Member(ConnectedUser, aOtherId, false, 0))
       {
           // The parent link is checked in both directions; plain link rows are removed only when
           // no parent link was found.
           Member lChild = lMember.ParentMemberId == aOtherId ? lMember : (lOther.ParentMemberId == aMemberId ? lOther : null);
           if (lChild != null)
           {
               lChild.ParentMemberId = null;
               lChild.Update(aBy);
               lRemoved = true;
           }
       }
       if (!lRemoved)
       {
           // Link rows are deleted in both directions, because either account may own the row.
           foreach ((int SideA, int SideB) in new[] { (aMemberId, aOtherId), (aOtherId, aMemberId) })
           {
               MemberLinks lLinks = new MemberLinks(ConnectedUser, SideA, false);
               if (lLinks.Delete(SideB))
               {
                   lLinks.Update();
                   lRemoved = true;
               }
           }
           if (lRemoved)
               LogPlainLink(aMemberId, aOtherId, false, aBy);
       }
       // The type row is cleared only when a connection was actually removed.
       if (lRemoved)
           ClearType(aMemberId, aOtherId);
       return lRemoved;
   }

   private void LogPlainLink(int aMemberId, int aOtherId, bool aLinked, string aBy)
   {
       string lType = Translate("lblMpLinkedAccounts");
       // History goes on both accounts; the other id is the fourth argument when linking and the
       // third when unlinking.
       foreach ((int lOnRow, int lOther) in new[] { (aMemberId, aOtherId), (aOtherId, aMemberId) })
           try
           {
               using (Member lMember = new Member(ConnectedUser, lOnRow, false, 0))
                   lMember.AddHistoryLog(aBy, lType, aLinked ? string.Empty : lOther.ToString(), aLinked ? lOther.ToString() : string.Empty);
           }
           catch (Exception lException)
           {
               // A failure on one account is logged and does not stop the other account's entry or
               // the link change.
               InsertLoggingError(lException, "LogPlainLink", "");
           }
   }
}

}
