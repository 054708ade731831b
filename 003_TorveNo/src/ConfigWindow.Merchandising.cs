/*
 * Declares a plain data class with five settable properties: Type, Id, two text fields and
 * NewEmpId.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    public sealed class EmployeeAbsenceImpactRow
    {
        public int Type { get; set; }
        public int Id { get; set; }
        public string Title { get; set; }
        public string When { get; set; }
        public int NewEmpId { get; set; }
    }
}
