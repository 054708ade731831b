/*
 * Plain data types for report parameters and report results. Each response type pairs a
 * ReturnCodes status and a message with its payload: a parameter set, a parameter list, or a
 * generated file.
 */
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.General.Models
{
    public class ReportViewModel
    {
    }

    public class ReportParameterFields
    {
        public int ReportId { get; set; }


        /// <summary>
        /// This property has no initializer, so it is null until it is assigned; callers must set
        /// it before iterating.
        /// </summary>
        public List<ReportParameterField> Parameters { get; set; }

    }

    public class ReportParameterField
    {
        public string Field { get; set; }
        public int FieldType { get; set; }
    }

    public class ReportParameterFieldViewModel
    {
        public string Field { get; set; }
        public int FieldType { get; set; }
        public string OrignalFieldName { get; set; }
    }

    public class ReportParameterFieldsResponse
    {
        public ReturnCodes StatusCode { get; set; }
        public string Message { get; set; }

        public ReportParameterFields Parameters { get; set; }


    }

    public class ReportParameterResponse
    {
        public ReturnCodes StatusCode { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// Starts as false and changes only when a caller assigns it.
        /// </summary>
        public bool lHasOwner { get; set; } = false;

        /// <summary>
        /// Like lRptParams, this list has no initializer and stays null until it is set.
        /// </summary>
        public List<ReportParameterFieldViewModel> lParams { get; set; }

        public ReportParameters lRptParams { get; set; }
    }

    public class ReportResponse
    {
        public ReturnCodes StatusCode { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Holds the generated file's content; FileName and FileType describe the same file.
        /// </summary>
        public byte[] FileBytes { get; set; }

        public string FileName { get; set; }

        public string FileType { get; set; }

    }
}
