/*
 * Lets retention-tab code set a text block's colour from a named resource while building it in one
 * chained expression.
 */
using System.Windows.Controls;

namespace TorveNo;

//----------------------------------------------------------------------------------------
/// <summary>Kleine helpers voor de retention-tabs: de voorgrondkleur als resource-referentie zetten.</summary>
internal static class RetentionTextBlockExtensions
{
	public static TextBlock WithForeground(this TextBlock aText, string aResource)
	{
		// A resource reference follows later replacement of that resource, unlike a copied brush
		// value.
		aText.SetResourceReference(TextBlock.ForegroundProperty, aResource);
		return aText;
	}
}
//----------------------------------------------------------------------------------------
