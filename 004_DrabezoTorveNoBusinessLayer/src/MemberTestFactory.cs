/*
 * Creates, changes and deletes member test records, turning loosely checked input into the values
 * stored for each test. Add fills a detached STMEMBERTEST row, inserts its values through the
 * member test table adapter, then reads back the newest id for that member and returns a
 * MemberTest for it. Update builds a MemberTest from an existing id, assigns the cleaned values to
 * its properties and then calls MemberTest.Update. Both paths share ValidLength and the same
 * default rules: null strings become empty strings and null numbers become 0. Delete removes a row
 * by id through the adapter and touches nothing held in memory.
 */
using System;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Factory class for member tests
    /// </summary>
    public class MemberTestFactory : BusinessObject
    {
        /// <summary>
        /// Inclusive upper bound for lengths. ValidLength turns anything above it into 0, so 999.99
        /// is kept and 1000 is not.
        /// </summary>
        private readonly static decimal MaxLength = 999.99M;
        public int mIdCreated;
        public Exception MemberFactoryException;

        /// <summary>
        /// Returns aLength unchanged when it lies in the range (0, MaxLength], otherwise 0. For
        /// example, 180 stays 180, while 0, -5 and 1000 all become 0. Add relies on this 0 to skip
        /// the BMI division, and Update passes the same result to UpdateBMI.
        /// </summary>
        private static decimal ValidLength(decimal aLength)
        {
            if (aLength > 0 && aLength <= MaxLength)
            {
                return aLength;
            }
            return 0;
        }

        /// <summary>
        ///  Initializes a new instance of the MemberTestFactory class
        /// </summary>
        public MemberTestFactory(ConnectedUser aConnectedUser)
        {
            // The connected user supplies the extra connection used in Add and is passed to each
            // MemberTest that Add and Update create.
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Add a member test  
        /// </summary>                
        public MemberTest Add(int aTestTypeId, int aMemberId, string aCreatedBy, 
            decimal aWeight, decimal aLength, decimal aBMI, decimal aFat, decimal aVO2max,
            string aInfo1, string aInfo2, string aInfo3, string aInfo4, string aInfo5,
            decimal? aNum1, decimal? aNum2, decimal? aNum3, decimal? aNum4, decimal? aNum5,
            decimal? aNum6, decimal? aNum7, decimal? aNum8, decimal? aNum9, decimal? aNum10,
            DateTime aCreatedOn, decimal? aMuscle, decimal? aFluid, decimal? aVisceralFat, int? aMetabolicAge,
            decimal? aNum11, decimal? aNum12, decimal? aNum13, decimal? aNum14, decimal? aNum15,
            decimal? aNum16, decimal? aNum17, decimal? aNum18, decimal? aNum19, decimal? aNum20,
            int aExericeId = 0, int aEmployeeId = 0, string aDeviceString = "")
        {
            // The row comes from a new throw-away data table and is never added to it. It only
            // serves as a typed holder for the values passed to the adapter's Insert call below.
            DLMember.STMEMBERTESTRow testRow = new DLMember.STMEMBERTESTDataTable().NewSTMEMBERTESTRow();
            testRow.test_type = aTestTypeId;
            testRow.created_by = aCreatedBy;
            testRow.created_on = aCreatedOn;
            testRow.member_id = aMemberId;
            // Note, speed, cal and hfmax are not parameters of Add, so every inserted test gets an
            // empty note and 0 for the other three.
            testRow.note = string.Empty;
            testRow.speed = 0;
            testRow.cal = 0;
            testRow.hfmax = 0;
            // Null text fields are stored as empty strings, so the insert never receives null for
            // info_1 to info_5.
            if (aInfo1 != null) { testRow.info_1 = aInfo1; } else { testRow.info_1 = string.Empty; }
            if (aInfo2 != null) { testRow.info_2 = aInfo2; } else { testRow.info_2 = string.Empty; }
            if (aInfo3 != null) { testRow.info_3 = aInfo3; } else { testRow.info_3 = string.Empty; }
            if (aInfo4 != null) { testRow.info_4 = aInfo4; } else { testRow.info_4 = string.Empty; }
            if (aInfo5 != null) { testRow.info_5 = aInfo5; } else { testRow.info_5 = string.Empty; }

            // A non-null decimal formats and parses back in the same culture, so in practice
            // aWeight is stored as given. The else branch matters for the nullable arguments
            // further down.
            if (decimal.TryParse(aWeight.ToString(), out decimal num))
            {
                testRow.weight = aWeight;
            }
            else
            {
                testRow.weight = 0 ;
            }

            // length outside the valid range becomes 0
            aLength = ValidLength(aLength);


            // The validated length, not the raw argument, is both stored and used for BMI. A
            // length of 1200 therefore saves as 0 and gives BMI 0.
            testRow.length = aLength;
            // The aBMI argument is only tested for parsing and its value is never stored. The BMI
            // saved is always recomputed from aWeight and the validated length.
            if (decimal.TryParse(aBMI.ToString(), out num))
            {
                // bmi = 10000 * weight / (length * length)  (length in cm)
                if ( aLength > 0)
                {
                    // With weight 80 and length 180, this gives 10000 * 80 / 32400 ≈ 24.69.
                    testRow.bmi = 10000 * aWeight / (aLength * aLength);
                }
                else
                {
                    // A zero length, including one that ValidLength rejected, stores BMI 0 instead
                    // of dividing by zero.
                    testRow.bmi = 0;
                }
            }
            else
            {
                testRow.bmi = 0;
            }
            
            if (decimal.TryParse(aFat.ToString(), out num))
            {
                testRow.fat = aFat;
            }
            else
            {
                testRow.fat = 0;
            }

            // aMuscle is nullable. A value passes the parse and is kept through the cast. A null
            // fails the parse, so the cast is never reached and 0 is stored. Fluid and visceral
            // fat below follow the same rule.
            if (decimal.TryParse(aMuscle.ToString(), out num))
            {
                testRow.muscle = (decimal) aMuscle;
            }
            else
            {
                testRow.muscle = 0;
            }

            if (decimal.TryParse(aFluid.ToString(), out num))
            {
                testRow.fluid = (decimal) aFluid;
            }
            else
            {
                testRow.fluid = 0;
            }

            if (decimal.TryParse(aVisceralFat.ToString(), out num))
            {
                testRow.visceral_fat =(decimal)aVisceralFat;
                
            }
            else
            {
                testRow.visceral_fat = 0;
            }

            // aMetabolicAge is parsed as a decimal but stored as an int through the cast from
            // int?. A null stores 0.
            if (decimal.TryParse(aMetabolicAge.ToString(), out num))
            {
                testRow.metabolic_age = (int)aMetabolicAge;
            }
            else
            {
                testRow.metabolic_age = 0;
            }

            // A non-null VO2max is kept as given, the same way as weight and fat.
            if (decimal.TryParse(aVO2max.ToString(), out num))
            {
                testRow.vo2max = aVO2max;
            }
            else
            {
                testRow.vo2max = 0;
            }

            //num1 to 10
            if (decimal.TryParse(Convert.ToString(aNum1), out num))
            {
                // Convert.ToString on a null decimal? produces text that does not parse, so every
                // empty numeric slot is stored as 0, never null. This pattern repeats unchanged
                // for num_2 to num_20.
                testRow.num_1 = (decimal) aNum1 ;
            } else
            {
                testRow.num_1 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum2), out num))
            {
                testRow.num_2 = (decimal)aNum2;
            }
            else
            {
                testRow.num_2 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum3), out num))
            {
                testRow.num_3 = (decimal)aNum3;
            }
            else
            {
                testRow.num_3 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum4), out num))
            {
                testRow.num_4 = (decimal)aNum4;
            }
            else
            {
                testRow.num_4 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum5), out num))
            {
                testRow.num_5 = (decimal)aNum5;
            }
            else
            {
                testRow.num_5 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum6), out num))
            {
                testRow.num_6 = (decimal)aNum6;
            }
            else
            {
                testRow.num_6 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum7), out num))
            {
                testRow.num_7 = (decimal)aNum7;
            }
            else
            {
                testRow.num_7 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum8), out num))
            {
                testRow.num_8 = (decimal)aNum8;
            }
            else
            {
                testRow.num_8 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum9), out num))
            {
                testRow.num_9 = (decimal)aNum9;
            }
            else
            {
                testRow.num_9 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum10), out num))
            {
                testRow.num_10 = (decimal)aNum10;
            }
            else
            {
                testRow.num_10 = 0;
            }

            //num 11 to 20
            if (decimal.TryParse(Convert.ToString(aNum11), out num))
            {
                // Slots num_11 to num_20 follow the same rule as num_1 to num_10: a value is kept
                // and a null stores 0.
                testRow.num_11 = (decimal)aNum11;
            }
            else
            {
                testRow.num_11 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum12), out num))
            {
                testRow.num_12 = (decimal)aNum12;
            }
            else
            {
                testRow.num_12 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum13), out num))
            {
                testRow.num_13 = (decimal)aNum13;
            }
            else
            {
                testRow.num_13 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum14), out num))
            {
                testRow.num_14 = (decimal)aNum14;
            }
            else
            {
                testRow.num_14 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum15), out num))
            {
                testRow.num_15 = (decimal)aNum15;
            }
            else
            {
                testRow.num_15 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum16), out num))
            {
                testRow.num_16 = (decimal)aNum16;
            }
            else
            {
                testRow.num_16 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum17), out num))
            {
                testRow.num_17 = (decimal)aNum17;
            }
            else
            {
                testRow.num_17 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum18), out num))
            {
                testRow.num_18 = (decimal)aNum18;
            }
            else
            {
                testRow.num_18 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum19), out num))
            {
                testRow.num_19 = (decimal)aNum19;
            }
            else
            {
                testRow.num_19 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum20), out num))
            {
                testRow.num_20 = (decimal)aNum20;
            }
            else
            {
                testRow.num_20 = 0;
            }
                       
            // An int always parses, so exercise_id is aExericeId as given. It is 0 when the caller
            // leaves the optional argument out.
            if (decimal.TryParse(aExericeId.ToString(), out num))
            {
                testRow.exercise_id = aExericeId;
            }
            else
            {
                testRow.exercise_id = 0;
            }

            // The adapter is disposed when Add returns, whether the insert succeeds or throws.
            using (STMEMBERTESTTableAdapter hAdapter = TableAdapters.MemberTestTableAdapter)
            {
                // A separate connection from the connected user is used only for the id lookup
                // below. The insert itself goes through the adapter.
                using (SqlConnection hMemberConnection = ConnectedUser.GetConnection())
                {
                    // Arguments must follow the adapter's Insert parameter order. Swapping two of
                    // the same type would write values to the wrong columns without any error.
                    // aEmployeeId and aDeviceString are passed straight through, because the row
                    // holds no field for them here.
                    hAdapter.Insert(testRow.member_id, testRow.test_type, testRow.note,
                        testRow.created_on, testRow.created_by, testRow.vo2max, testRow.length, testRow.weight,
                        testRow.fat, testRow.bmi, testRow.speed, testRow.cal, testRow.hfmax, testRow.info_1,
                        testRow.info_2, testRow.info_3,
                        testRow.info_4, testRow.info_5, testRow.num_1, testRow.num_2, testRow.num_3, testRow.num_4,
                        testRow.num_5, testRow.num_6, testRow.num_7, testRow.num_8, testRow.num_9, testRow.num_10,
                        testRow.exercise_id, aEmployeeId,
                        testRow.muscle, testRow.fluid, testRow.visceral_fat, testRow.metabolic_age,
                        testRow.num_11, testRow.num_12, testRow.num_13, testRow.num_14, testRow.num_15,
                        testRow.num_16, testRow.num_17, testRow.num_18, testRow.num_19, testRow.num_20, 
                        aDeviceString);

                    // The new id is read back as the last id recorded for this member, so this
                    // step has to follow the insert. Calling .Value throws if the lookup returns
                    // no id.
                    int testId = DLMemberTests.SelectLastId(hMemberConnection, testRow.member_id).Value;

                    // The result is a new MemberTest built from the id, not the detached row used
                    // for the insert.
                    return new MemberTest(ConnectedUser, testId);
                }
            }
        }

        /// <summary>
        /// Update a member test  
        /// </summary>                
        public MemberTest Update(int aTestId, string aCreatedBy,
            decimal aWeight, decimal aLength, decimal aBMI, decimal aFat, decimal aVO2max,
            string aInfo1, string aInfo2, string aInfo3, string aInfo4, string aInfo5,
            decimal? aNum1, decimal? aNum2, decimal? aNum3, decimal? aNum4, decimal? aNum5,
            decimal? aNum6, decimal? aNum7, decimal? aNum8, decimal? aNum9, decimal? aNum10,
             int aExericeId, decimal? aMuscle, decimal? aFluid, decimal? aVisceralFat, int? aMetabolicAge,
            decimal? aNum11, decimal? aNum12, decimal? aNum13, decimal? aNum14, decimal? aNum15,
            decimal? aNum16, decimal? aNum17, decimal? aNum18, decimal? aNum19, decimal? aNum20, DateTime? aCreatedOn = null)
        {
            // Update starts from the MemberTest constructed for aTestId. Anything this method does
            // not assign, such as test type, member, speed, note or employee, is left as that
            // object holds it. aCreatedBy is not assigned anywhere here.
            MemberTest testRow = new MemberTest(ConnectedUser, aTestId);
            DLMember.STMEMBERTESTDataTable testTable = new DLMember.STMEMBERTESTDataTable();
            // As in Add, null info texts become empty strings rather than clearing to null.
            if (aInfo1 != null) { testRow.Info1 = aInfo1; } else { testRow.Info1 = string.Empty; }
            if (aInfo2 != null) { testRow.Info2 = aInfo2; } else { testRow.Info2 = string.Empty; }
            if (aInfo3 != null) { testRow.Info3 = aInfo3; } else { testRow.Info3 = string.Empty; }
            if (aInfo4 != null) { testRow.Info4 = aInfo4; } else { testRow.Info4 = string.Empty; }
            if (aInfo5 != null) { testRow.Info5 = aInfo5; } else { testRow.Info5 = string.Empty; }
            
            // CreatedOn changes only when a date is supplied. A null leaves the value the
            // MemberTest already has.
            if (aCreatedOn != null)
            {
                testRow.CreatedOn = (DateTime)aCreatedOn;
            }
                          

            // Weight is assigned before the length and the UpdateBMI call, so both values are in
            // place when UpdateBMI runs.
            if (decimal.TryParse(aWeight.ToString(), out decimal num))
            {
                testRow.Weight = aWeight;
            }
            else
            {
                testRow.Weight = 0;
            }

            // length outside the valid range becomes 0
            testRow.Length = ValidLength(aLength);

            // UpdateBMI receives the already validated length. The aBMI argument is never used in
            // Update.
            testRow.UpdateBMI(testRow.Length);

            // Fat and VO2max are non-nullable, so they are kept as given.
            if (decimal.TryParse(aFat.ToString(), out num))
            {
                testRow.Fat = aFat;
            }
            else
            {
                testRow.Fat = 0;
            }

            if (decimal.TryParse(aVO2max.ToString(), out num))
            {
                testRow.VO2Max = aVO2max;
            }
            else
            {
                testRow.VO2Max = 0;
            }


            // Nullable body measures: a value is kept and null becomes 0, so Update can reset a
            // stored measure to 0 but never to null.
            if (decimal.TryParse(aMuscle.ToString(), out num))
            {
                testRow.Muscle = (decimal)aMuscle;
            }
            else
            {
                testRow.Muscle = 0;
            }

            if (decimal.TryParse(aFluid.ToString(), out num))
            {
                testRow.Fluid = (decimal)aFluid;
            }
            else
            {
                testRow.Fluid = 0;
            }

            if (decimal.TryParse(aVisceralFat.ToString(), out num))
            {
                testRow.VisceralFat = (decimal)aVisceralFat;

            }
            else
            {
                testRow.VisceralFat = 0;
            }

            // MetabolicAge goes through a decimal parse but is stored as an int, and null becomes
            // 0.
            if (decimal.TryParse(aMetabolicAge.ToString(), out num))
            {
                testRow.MetabolicAge = (int)aMetabolicAge;
            }
            else
            {
                testRow.MetabolicAge = 0;
            }

            //num1 to 10
            if (decimal.TryParse(Convert.ToString(aNum1), out num))
            {
                // Each numeric slot is overwritten on every call: passing null sets it to 0
                // instead of keeping the stored value. The same applies to Numeric2 through
                // Numeric20.
                testRow.Numeric1 = (decimal)aNum1;
            }
            else
            {
                testRow.Numeric1 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum2), out num))
            {
                testRow.Numeric2 = (decimal)aNum2;
            }
            else
            {
                testRow.Numeric2 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum3), out num))
            {
                testRow.Numeric3 = (decimal)aNum3;
            }
            else
            {
                testRow.Numeric3 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum4), out num))
            {
                testRow.Numeric4 = (decimal)aNum4;
            }
            else
            {
                testRow.Numeric4 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum5), out num))
            {
                testRow.Numeric5 = (decimal)aNum5;
            }
            else
            {
                testRow.Numeric5 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum6), out num))
            {
                testRow.Numeric6 = (decimal)aNum6;
            }
            else
            {
                testRow.Numeric6 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum7), out num))
            {
                testRow.Numeric7 = (decimal)aNum7;
            }
            else
            {
                testRow.Numeric7 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum8), out num))
            {
                testRow.Numeric8 = (decimal)aNum8;
            }
            else
            {
                testRow.Numeric8 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum9), out num))
            {
                testRow.Numeric9 = (decimal)aNum9;
            }
            else
            {
                testRow.Numeric9 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum10), out num))
            {
                testRow.Numeric10 = (decimal)aNum10;
            }
            else
            {
                testRow.Numeric10 = 0;
            }

            //num 11 to 20
            if (decimal.TryParse(Convert.ToString(aNum11), out num))
            {
                // Numeric11 to Numeric20 use the same rule, so a caller must pass back existing
                // values to keep them.
                testRow.Numeric11 = (decimal)aNum11;
            }
            else
            {
                testRow.Numeric11 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum12), out num))
            {
                testRow.Numeric12 = (decimal)aNum12;
            }
            else
            {
                testRow.Numeric12 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum13), out num))
            {
                testRow.Numeric13 = (decimal)aNum13;
            }
            else
            {
                testRow.Numeric13 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum14), out num))
            {
                testRow.Numeric14 = (decimal)aNum14;
            }
            else
            {
                testRow.Numeric14 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum15), out num))
            {
                testRow.Numeric15 = (decimal)aNum15;
            }
            else
            {
                testRow.Numeric15 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum16), out num))
            {
                testRow.Numeric16 = (decimal)aNum16;
            }
            else
            {
                testRow.Numeric16 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum17), out num))
            {
                testRow.Numeric17 = (decimal)aNum17;
            }
            else
            {
                testRow.Numeric17 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum18), out num))
            {
                testRow.Numeric18 = (decimal)aNum18;
            }
            else
            {
                testRow.Numeric18 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum19), out num))
            {
                testRow.Numeric19 = (decimal)aNum19;
            }
            else
            {
                testRow.Numeric19 = 0;
            }
            if (decimal.TryParse(Convert.ToString(aNum20), out num))
            {
                testRow.Numeric20 = (decimal)aNum20;
            }
            else
            {
                testRow.Numeric20 = 0;
            }

            // ExerciseId is non-nullable here, unlike in Add, so callers must always supply it.
            if (decimal.TryParse(aExericeId.ToString(), out num))
            {
                testRow.ExerciseId = aExericeId;
            }
            else
            {
                testRow.ExerciseId = 0;
            }

            // All property assignments above happen before this single call, which is where the
            // changed values are handed on.
            testRow.Update();

            // The same instance that was modified is returned, not a freshly loaded one.
            return testRow;
        }

        /// <summary>
        /// Deletes a test based on its ID
        /// </summary>
        /// <param name="aId"></param>
        public void Delete (int aId)
        {
            // This deletes only through the adapter. A MemberTests collection that already loaded
            // the test keeps it until it is refreshed, unlike MemberTests.RemoveTest, which also
            // drops the local row.
            using (STMEMBERTESTTableAdapter hAdapter = TableAdapters.MemberTestTableAdapter)
            {
                hAdapter.DeleteTest(aId);
            }
        }
    }

}
