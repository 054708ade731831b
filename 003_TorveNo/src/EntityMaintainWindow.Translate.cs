using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
	internal sealed partial class EntityMaintainWindow<TEntity>
	{
		/// <summary>The translations of the selected row; a row not saved yet has no id to store them against.</summary>
		private void Translate()
		{
			CommitEdits();
			if (!(_grid.SelectedItem is TEntity lEntity))
			{
				MessageDialog.Info(this, T.Or("msgSelectRow", "Selecteer eerst een rij."));
				return;
			}
			if (lEntity.Id <= 0)
			{
				MessageDialog.Info(this, T.Or("msgSaveFirst", "Sla eerst op."));
				return;
			}
			TranslationWindow.ShowFor(this, _user, lEntity);
		}
	}
}
