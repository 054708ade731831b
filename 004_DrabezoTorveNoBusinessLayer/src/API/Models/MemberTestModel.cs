/*
 * Carries one member test for the API. It is either created empty or filled field by field from a
 * MemberTest, whose info and numeric lists come through its GetInfos and GetNumerics methods.
 */
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class MemberTestModel
    {
        /// <summary>
        /// Leaves every property at its default value.
        /// </summary>
        public MemberTestModel() { }

        /// <summary>
        /// Takes each measurement, the ids and the creation details from the given test. Token and
        /// TestId are not assigned, so they keep null and 0.
        /// </summary>
        public MemberTestModel(MemberTest lMemberTest)
        {
            TestTypeId = lMemberTest.TestTypeId;
            Weight = lMemberTest.Weight;
            Length = lMemberTest.Length;
            MemberId = lMemberTest.MemberId;
            EmployeeId = lMemberTest.EmployeeId;
            ExerciseId = lMemberTest.ExerciseId;
            VO2Max = lMemberTest.VO2Max;
            Speed = lMemberTest.Speed;
            Fat = lMemberTest.Fat;
            VisceralFat = lMemberTest.VisceralFat;
            Fluid = lMemberTest.Fluid;
            Muscle = lMemberTest.Muscle;
            MetabolicAge = lMemberTest.MetabolicAge;
            CreatedBy = lMemberTest.CreatedBy;
            CreatedOn = lMemberTest.CreatedOn;
            BMI = lMemberTest.BMI;
            // Info and Numbers hold whatever lists these two methods return, not plain property
            // values.
            Info = lMemberTest.GetInfos();
            Numbers = lMemberTest.GetNumerics();

        }
        public string Token { get; set; }

        public int TestId { get; set; }

        public int TestTypeId { get; set; }

        public decimal Weight { get; set; }

        public decimal VO2Max { get; set; }

        public decimal Speed { get; set; }

        public decimal Fat { get; set; }

        public decimal BMI { get; set; }

        public List<decimal> Numbers { get; set; }

        public int MemberId { get; set; }

        public int? EmployeeId { get; set; }

        public int ExerciseId { get; set; }

        public decimal Length { get; set; }

        public DateTime CreatedOn { get; set; }
        public List<string> Info { get; set; }
        public decimal VisceralFat { get; set; }
        public decimal Fluid { get; set; }
        public decimal Muscle { get; set; }
        public int MetabolicAge { get; set; }
        public string CreatedBy { get; set; }

    }
}
