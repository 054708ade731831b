/*
 * Holds one parameter as the grid shows it. ParametersView fills the row from the table and
 * changes it in place after a successful edit; every property except Comment stores through
 * ObservableObject's Set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;

namespace ClubMaintenance
{
	// One bound parameter line: name, value, owner, the logging flag, the audit fields
	// LastModifiedBy/On and the comment.
	public class ParameterRow : ObservableObject
	{
		private string _name, _value;
		private int _ownerId;
		private bool _logging;
		private DateTime? _lastModifiedOn;
		private string _lastModifiedBy;

		public string Name { get => _name; set => Set(ref _name, value); }
		public string Value { get => _value; set => Set(ref _value, value); }
		public int OwnerId { get => _ownerId; set => Set(ref _ownerId, value); }
		public bool Logging { get => _logging; set => Set(ref _logging, value); }
		public DateTime? LastModifiedOn { get => _lastModifiedOn; set => Set(ref _lastModifiedOn, value); }
		public string LastModifiedBy { get => _lastModifiedBy; set => Set(ref _lastModifiedBy, value); }
		/// <summary>
		/// Comment alone is a plain auto-property, written when ParametersView reads the table.
		/// </summary>
		public string Comment { get; set; }
	}
}
