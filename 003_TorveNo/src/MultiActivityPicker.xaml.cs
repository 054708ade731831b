namespace TorveNo
{
	/// <summary>Een rij in <see cref="MultiActivityPicker"/>: een activiteit, of een filter als
	/// <c>Id</c> kleiner is dan -1.</summary>
	public sealed class MultiActivityPickerItem
	{
		public System.Int32 Id { get; set; }

		public System.String Text { get; set; }

		/// <summary>Filterrij: <c>Id</c> kleiner dan -1.</summary>
		public System.Boolean IsFilter => Id < -1;

		public System.Boolean FilterOn { get; set; }

		public System.Boolean Inactive { get; set; }

		public System.String Group { get; set; }

		public System.Int32 TotalDays { get; set; }

		public System.Decimal Price { get; set; }

		/// <summary>
		/// Id -4 marks the last filter row.
		/// </summary>
		public System.Boolean LastFilter => this.Id == -4;

		public override string ToString() => this.Text;
	}

	/// <summary>Een activiteit als keuze in <see cref="MultiActivityPicker"/>.</summary>
	public sealed class MultiActivityOption
	{
		public System.Int32 Id { get; set; }

		public System.String Text { get; set; }

		public override string ToString() => this.Text;
	}
}
