/*
 * Builds an API view of an employee: name, colour, picture and the languages they teach. The
 * copying constructor reads fields from an Employee and then asks ClassLanguageStore for the
 * visible languages, logging rather than throwing if that lookup fails.
 */
using Drabezo.TorveNo.BusinessLayer.ClassLanguages;
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class EmployeeModel
    {
        public EmployeeModel()
        {

        }
        public EmployeeModel(Employee employee)
        {
            // A null employee yields a model with default values instead of an exception.
            if (employee == null)
            {
                return;
            }

            Id = employee.EmployeeId;
            FirstName = employee.FirstName;
            FullName = employee.FullName;
            HexColor = employee.ColorHtml;
            Picture = employee.ImageInfo;
            ImageHash = employee.ImageHash;

            // A failure in the language lookup is logged through the employee's connected user and
            // swallowed, so the model keeps its basic fields.
            try
            {
                var languageList = new ClassLanguageStore(employee.ConnectedUser).VisibleEmployeeLanguages(employee.EmployeeId);
                // An empty list leaves TeachingLanguages null rather than empty.
                if (languageList.Count > 0)
                {
                    TeachingLanguages = languageList;
                }
            }
            catch (Exception e)
            {
                employee.ConnectedUser.InsertLoggingError(e, false, "EmployeeModel.Languages", $"emp {employee.EmployeeId}");
            }
        }

        public int Id { get; set; }
        public string FirstName { get; set; }
        public string FullName { get; set; }
        public string HexColor { get; set; }
        public ImageInfo Picture { get; set; }
        public string ImageHash { get; set; }
        public List<string> TeachingLanguages { get; set; }
    }

}
