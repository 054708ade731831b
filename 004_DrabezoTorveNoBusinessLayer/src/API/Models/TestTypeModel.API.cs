/*
 * Copies a test type into an API model. Its scalar flags are copied directly, and its twenty
 * numbered numeric fields and five info fields are read by name through reflection. Each numbered
 * field becomes one entry in a flag list and one in a caption list.
 */
using System;
using System.Collections.Generic;


namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class TestTypeModel
    {
        /// <summary>
        /// When type is null, every property keeps its default and all four lists stay null.
        /// </summary>
        public TestTypeModel(TestType type)
        {
            if (type != null)
            {
                Id = type.Id;
                Description = type.Description;
                Note = type.Note;
                OnlineVisible = type.OnlineVisible;
                OnlineEditable = type.OnlineEditable;
                VO2Max = type.VO2Max;
                Fat = type.Fat;
                BMI = type.BMI;
                Length = type.Length;
                Weight = type.Weight;
                Exercise = type.Exercise;
                VisceralFat = type.VisceralFat;
                Fluid = type.Fluid;
                Muscle = type.Muscle;
                MetabolicAge = type.MetabolicAge;
                IsNumeric = new List<bool>();
                NumericCaption = new List<string>();
                IsInfo = new List<bool>();
                InfoCaption = new List<string>();

                // Reads Numeric1 to Numeric20 and their captions in order, giving exactly twenty
                // entries in IsNumeric and NumericCaption, with index 0 holding field 1.
                for (int i = 1; i <= 20; i++)
                {
                    string numeric = "Numeric" + i.ToString();
                    // Each property name must exist on the runtime type, because GetProperty
                    // returns null for a missing name. A null value converts to false for flags
                    // and to an empty string for captions.
                    IsNumeric.Add(Convert.ToBoolean(type.GetType().GetProperty(numeric).GetValue(type, null)));
                    string numericcaption = "Numeric" + i.ToString() + "Caption";
                    NumericCaption.Add(Convert.ToString(type.GetType().GetProperty(numericcaption).GetValue(type, null)));
                }

                // Same pattern for Info1 to Info5 and their captions, giving five entries in each
                // list.
                for (int i = 1; i <= 5; i++)
                {
                    string info = "Info" + i.ToString();
                    IsInfo.Add(Convert.ToBoolean(type.GetType().GetProperty(info).GetValue(type, null)));
                    string infocaption = "Info" + i.ToString() + "Caption";
                    InfoCaption.Add(Convert.ToString(type.GetType().GetProperty(infocaption).GetValue(type, null)));
                }
            }
        }

        public int Id { get; set; }
        public string Description { get; set; }
        public string Note { get; set; }
        public bool OnlineVisible { get; set; }
        public bool OnlineEditable { get; set; }
        public bool VO2Max { get; set; }
        public bool Fat { get; set; }
        public bool BMI { get; set; }
        public bool Length { get; set; }
        public bool Weight { get; set; }
        public bool Exercise { get; set; }
        public bool VisceralFat { get; set; }
        public bool Fluid { get; set; }
        public bool Muscle { get; set; }
        public bool MetabolicAge { get; set; }
        /// <summary>
        /// Index i holds numbered field i+1; for example, IsNumeric[0] is Numeric1 and
        /// InfoCaption[4] is Info5Caption.
        /// </summary>
        public List<bool> IsNumeric { get; set; }
        public List<string> NumericCaption { get; set; }
        public List<bool> IsInfo { get; set; }
        public List<string> InfoCaption { get; set; }
    }
}
