/*
 * Loads every test of one member into a typed data table and exposes the tests as MemberTest
 * items, along with views derived from them. Refresh fills mData from one of two adapter queries.
 * ResetList then rebuilds Items under Lock and clears the per-test-type cache, and RemoveTest
 * follows the same order after changing mData. ItemsSortByTestType caches the tests of one test
 * type. MemberTestTrackResultByTestTypeId turns the tests of one type into MemberTestTrackModel
 * differences ordered by date. MemberTimelineEvent is a separate value holder whose FullDetail
 * joins subject and detail text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Items is the list inherited from BaseEnumerable. This class only reads or rebuilds it while
    /// holding Lock.
    /// </summary>
    public class MemberTests : BaseEnumerable<MemberTest>
    {

        #region Members

        /// <summary>
        /// The raw rows for MemberId. Items, the counts and the type cache are all derived from
        /// this table.
        /// </summary>
        private readonly DLMember.STMEMBERTESTDataTable mData;

        /// <summary>
        /// Returns the member's tests retrieved from database
        /// </summary>
        public DLMember.STMEMBERTESTDataTable GetData { get { return mData; } }

        public int MemberId { get; private set; }

        /// <summary>
        /// Cached result of ItemsSortByTestType. ResetList sets it to null to force a rebuild after
        /// the rows change.
        /// </summary>
        private List<MemberTest> mMemberTestSortByTestTypeList;

        /// <summary>
        /// The test type the cached list was built for. A request for another type rebuilds the
        /// cache.
        /// </summary>
        private int mMemberTestSortByTestType;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the MemberTests class.
        /// </summary>
        public MemberTests(ConnectedUser aConnectedUser, int aMemberId, bool aOnline = false)
            : base(aConnectedUser)
        {
            // The table must exist before Refresh fills it on the next line.
            mData = new DLMember.STMEMBERTESTDataTable();
            MemberId = aMemberId;
            Refresh(aOnline);
        }

        public void Refresh(bool aOnline = false)
        {
            // aOnline chooses between the FillByMemberIdOnline and FillByMemberId2 queries. Which
            // rows each returns is decided by the adapter.
            if (aOnline)
            {
                using (STMEMBERTESTTableAdapter hAdapter = TableAdapters.MemberTestTableAdapter)
                {
                    hAdapter.FillByMemberIdOnline(mData, MemberId);
                }
            }
            else
            {
                using (STMEMBERTESTTableAdapter hAdapter = TableAdapters.MemberTestTableAdapter)
                {
                    hAdapter.FillByMemberId2(mData, MemberId);
                }
            }

            // Rebuilding here keeps Items and the cache in step with the rows just loaded.
            ResetList();
        }

        public void RemoveTest(int aId)
        {
            using (STMEMBERTESTTableAdapter hAdapter = TableAdapters.MemberTestTableAdapter)
            {
                // The database row is deleted first. The local row is then marked deleted, and
                // AcceptChanges removes it from mData, so counts and later rebuilds no longer see
                // it. An id that is not loaded is deleted only in the database.
                hAdapter.DeleteTest(aId);

                if (mData.FindBytest_id(aId) != null)
                {
                    mData.FindBytest_id(aId).Delete();
                    mData.AcceptChanges();
                }

                ResetList();
            }
           
        }

        /// <summary>
        /// Returns 1 when any loaded row has the given test type and 0 otherwise, as an int rather
        /// than a bool.
        /// </summary>
        public int get_HasTestType(int aTestType)
        {
            foreach (DLMember.STMEMBERTESTRow staffs in GetData)
            {
                if (staffs.test_type == aTestType)
                {
                    return Convert.ToInt32(true);
                }
            }
            return Convert.ToInt32(false);
        }

        public int get_Count(int aTestType = 0)
        {
            // A test type of 0 means all rows, while any other value counts only that type. Rows
            // of types 1, 1 and 2 give 3 for 0, 2 for 1 and 0 for 5.
            if (aTestType == 0) return mData.Rows.Count;
            int count = 0;
            foreach (DLMember.STMEMBERTESTRow staffs in GetData)
            {
                if (staffs.test_type == aTestType)
                {
                    count++;
                }
            }
            return count;
        }

        private void ResetList()
        {
            lock (Lock)
            {
                // Items is cleared and refilled inside one lock, so readers that take Lock never
                // see a half-built list.
                Items.Clear();

                foreach (DLMember.STMEMBERTESTRow testRow in mData.Rows)
                {
                    // Rows still marked deleted are skipped, so they never become items.
                    if (testRow.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new MemberTest(ConnectedUser, testRow));
                    }
                }
            }

            // Dropping the cache makes the next ItemsSortByTestType call read the new rows.
            mMemberTestSortByTestTypeList = null;
        }

        public List<MemberTest>    ItemsSortByTestType(int aTestType = 1)
        {
            // The list is rebuilt only when there is no cache or another test type is asked for.
            // Repeated calls for the same type return the same list instance, so a caller that
            // changes it changes the cache. Nothing here sorts the list: it keeps table order, and
            // it is built without taking Lock.
            if (mMemberTestSortByTestTypeList == null || mMemberTestSortByTestType != aTestType)
            {
                mMemberTestSortByTestType = aTestType;
                mMemberTestSortByTestTypeList = new List<MemberTest>();
                foreach (DLMember.STMEMBERTESTRow testRow in mData)
                {
                    if (testRow.test_type == aTestType)
                    {
                        // New MemberTest objects are created from the rows, separate from those
                        // held in Items.
                        MemberTest hMemberTest = new MemberTest(ConnectedUser, testRow);
                        mMemberTestSortByTestTypeList.Add(hMemberTest);
                    }
                }
            }

            return mMemberTestSortByTestTypeList;
        }

        public List<MemberTestTrackModel> MemberTestTrackResultByTestTypeId(int testTypeId)
        {
            List<MemberTestTrackModel> memberTestTrackList = new List<MemberTestTrackModel>();

            List<MemberTest> mMemberTestSortByTestTypeList;
            lock (Lock)
            {
                // A copy of Items is taken under Lock, so the rest of the method runs without
                // holding it.
                mMemberTestSortByTestTypeList = Items.ToList();
            }

            if(mMemberTestSortByTestTypeList is null || mMemberTestSortByTestTypeList.Count < 1) {
                return memberTestTrackList;
            }

            // Tests of the requested type are ordered oldest first by CreatedOn. An unknown type
            // gives an empty result.
            var list = 
                mMemberTestSortByTestTypeList.Where(x => x.TestTypeId == testTypeId)
                .OrderBy(x=>x.CreatedOn).ToList();

            if (list.Count > 0)
            {
                MemberTest firstRow = list.FirstOrDefault();

                MemberTest previoustRow = firstRow;
                // The first test is compared with itself, so all its differences are zero. Each
                // later test is compared with the one before it. The last test is then added once
                // more, compared with the first, which gives the overall change. Weights 80, 78
                // and 75 give four entries: 0, -2, -3 and -5. A single test gives two entries that
                // are both zero.
                foreach (MemberTest memberTest in list)
                {
                    MemberTestTrackModel memberTestTrackModel;
                    if (list.IndexOf(memberTest) == 0)
                    {
                        memberTestTrackModel = new MemberTestTrackModel(memberTest, firstRow);
                    }
                    else
                    {
                        memberTestTrackModel = new MemberTestTrackModel(memberTest, previoustRow);
                    }
                    previoustRow = memberTest;
                    memberTestTrackList.Add(memberTestTrackModel);
                    if (list.IndexOf(memberTest) == list.Count() - 1)
                    {
                        memberTestTrackModel = new MemberTestTrackModel(memberTest, firstRow);
                        memberTestTrackList.Add(memberTestTrackModel);
                    }
                }
            }

            return memberTestTrackList;
        }
        #endregion

    }

    #region Test Track

    public class MemberTestTrackModel
    {
        /// <summary>
        /// Subtracts _firstRow's value from _memberTest's value for each measurement, so a positive
        /// number means an increase since the comparison test. Id, TestTypeId, CreatedOn and the
        /// MemberTest reference are taken from _memberTest alone.
        /// </summary>
        public MemberTestTrackModel(MemberTest _memberTest, MemberTest _firstRow)
        {
            this.MemberTest = _memberTest;
            this.BMI = _memberTest.BMI - _firstRow.BMI;
            this.Weight = _memberTest.Weight - _firstRow.Weight;
            this.Length = _memberTest.Length - _firstRow.Length;
            this.Speed = _memberTest.Speed - _firstRow.Speed;
            this.VO2Max = _memberTest.VO2Max - _firstRow.VO2Max;
            this.Fat = _memberTest.Fat - _firstRow.Fat;
            this.TestTypeId = _memberTest.TestTypeId;
            this.Id = _memberTest.Id;
            
            this.Numeric1 = _memberTest.Numeric1 - _firstRow.Numeric1;
            this.Numeric2 = _memberTest.Numeric2 - _firstRow.Numeric2;
            this.Numeric3 = _memberTest.Numeric3 - _firstRow.Numeric3;
            this.Numeric4 = _memberTest.Numeric4 - _firstRow.Numeric4;
            this.Numeric5 = _memberTest.Numeric5 - _firstRow.Numeric5;
            this.Numeric6 = _memberTest.Numeric6 - _firstRow.Numeric6;
            this.Numeric7 = _memberTest.Numeric7 - _firstRow.Numeric7;
            this.Numeric8 = _memberTest.Numeric8 - _firstRow.Numeric8;
            this.Numeric9 = _memberTest.Numeric9 - _firstRow.Numeric9;
            this.Numeric10 = _memberTest.Numeric10 - _firstRow.Numeric10;
            
            this.Numeric11 = _memberTest.Numeric11 - _firstRow.Numeric11;
            this.Numeric12 = _memberTest.Numeric12 - _firstRow.Numeric12;
            this.Numeric13 = _memberTest.Numeric13 - _firstRow.Numeric13;
            this.Numeric14 = _memberTest.Numeric14 - _firstRow.Numeric14;
            this.Numeric15 = _memberTest.Numeric15 - _firstRow.Numeric15;
            this.Numeric16 = _memberTest.Numeric16 - _firstRow.Numeric16;
            this.Numeric17 = _memberTest.Numeric17 - _firstRow.Numeric17;
            this.Numeric18 = _memberTest.Numeric18 - _firstRow.Numeric18;
            this.Numeric19 = _memberTest.Numeric19 - _firstRow.Numeric19;
            this.Numeric20 = _memberTest.Numeric20 - _firstRow.Numeric20;
            
            this.Muscle = _memberTest.Muscle - _firstRow.Muscle;
            this.Fluid = _memberTest.Fluid - _firstRow.Fluid;
            this.VisceralFat = _memberTest.VisceralFat - _firstRow.VisceralFat;
            this.MetabolicAge = _memberTest.MetabolicAge - _firstRow.MetabolicAge;

            this.CreatedOn = _memberTest.CreatedOn;
        }

        public MemberTest MemberTest { get; set; }
        public int Id { get; set; }
        public int TestTypeId { get; set; }
        public decimal Weight { get; set; }
        public decimal Length { get; set; }
        public decimal VO2Max { get; set; }
        public int Speed { get; set; }
        public decimal Fat { get; set; }
        public decimal BMI { get; set; }

        public decimal Muscle { get; set; }
        public decimal Fluid { get; set; }
        public decimal VisceralFat { get; set; }
        public int MetabolicAge { get; set; }



        public decimal Numeric1 { get; set; }
        public decimal Numeric2 { get; set; }
        public decimal Numeric3 { get; set; }
        public decimal Numeric4 { get; set; }
        public decimal Numeric5 { get; set; }
        public decimal Numeric6 { get; set; }
        public decimal Numeric7 { get; set; }
        public decimal Numeric8 { get; set; }
        public decimal Numeric9 { get; set; }
        public decimal Numeric10 { get; set; }

        public decimal Numeric11 { get; set; }
        public decimal Numeric12 { get; set; }
        public decimal Numeric13 { get; set; }
        public decimal Numeric14 { get; set; }
        public decimal Numeric15 { get; set; }
        public decimal Numeric16 { get; set; }
        public decimal Numeric17 { get; set; }
        public decimal Numeric18 { get; set; }
        public decimal Numeric19 { get; set; }
        public decimal Numeric20 { get; set; }
        
        public DateTime CreatedOn { get; set; }
    }

    #endregion

    public class MemberTimelineEvent
    {
        /// <summary>
        /// Text properties start as empty strings, so FullDetail can read their Length unless a
        /// caller assigns null.
        /// </summary>
        public string Title { get; set; } = string.Empty;
        public string Detail { get; set; } = string.Empty;
        public string Subject { get; set; } = string.Empty;
        public string By { get; set; } = string.Empty;
        internal string RawBy { get; set; } = string.Empty;
        public MemberTimelineCategory Category { get; set; }
        public decimal? Amount { get; set; }
        public DateTime On { get; set; }
        internal int Kind { get; set; }
        /// <summary>
        /// Joins Subject and Detail with " · " when both are non-empty, and otherwise returns
        /// whichever one is set. Subject "A" with Detail "B" gives "A · B", while Subject "A" with
        /// no detail gives "A".
        /// </summary>
        public string FullDetail => Subject.Length > 0 ? (Detail.Length > 0 ? Subject + " · " + Detail : Subject) : Detail;
    }
}
