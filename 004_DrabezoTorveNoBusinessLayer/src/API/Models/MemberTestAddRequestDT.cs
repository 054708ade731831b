/*
 * Input for adding a member test. It carries token, test and type ids, and body measures such as
 * weight, length, fat, BMI, visceral fat, fluid, muscle and metabolic age. It also has VO2 max,
 * speed, free numbers and info lists, member, optional employee, exercise and creation details.
 */
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class MemberTestAddRequestDT
    {
        public string Token { get; set; }

        public int TestId { get; set; }

        public int TestTypeId { get; set; }

        public decimal Weight { get; set; }

        public decimal VO2Max { get; set; }

        public decimal Speed { get; set; }

        public decimal Fat { get; set; }

        public decimal BMI { get; set; }

        /// <summary>
        /// Numbers and Info stay null unless the sender sets them.
        /// </summary>
        public List<decimal> Numbers { get; set; }

        public int MemberId { get; set; }

        /// <summary>
        /// EmployeeId is the only nullable id here.
        /// </summary>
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
