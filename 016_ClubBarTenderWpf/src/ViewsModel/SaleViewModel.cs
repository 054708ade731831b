/*
 * Backs the sale screen's article search box and its move-articles toggle button. Setting
 * ArticleSearchText runs SearchArticles. It gathers the items from all layout groups of the
 * selected point of sale and keeps the descriptions that contain every typed keyword. It then
 * hands the text, the matches and the items to the main view model through
 * DesignAutoSuggestArticleTab. MoveMode drives the toggle button's image and caption; it is seeded
 * from the main view model's CanArticleMove and written back to it by the MoveArticle command. The
 * button's visibility follows the current employee's AllowPosSetting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using Club_BarTender_Wpf.Customs;

namespace Club_BarTender_Wpf.ViewsModel
{
    public class SaleViewModel : BaseViewModel
    {
        private string _ArticleSearchText;
        private List<string> _ArticlesItemsList;
        private bool _SearchFlag = true;
        private string _SelectedArticle = string.Empty;
        /// <summary>
        /// Both lists are replaced on each non-empty search. The first holds the layout groups of
        /// the selected point of sale; the second holds all their items in one flat list, which is
        /// also passed on to the main view model.
        /// </summary>
        private List<LayoutGroup > lgrouplist=new List<LayoutGroup>();
        private List<LayoutGroupItem> LayoutGroupItem= new List<LayoutGroupItem>();
        /// <summary>
        /// Backing field for MoveMode; set it through the property so the button image and caption
        /// stay in step.
        /// </summary>
        private bool _MoveMode;
        private Visibility _MoveButtonVisibility = Visibility.Collapsed;
        private System.Windows.Media.ImageSource _MoveButtonBackground;
        private string _MoveButtonContent;
        private ICommand _MoveArticle;

        public SaleViewModel()
        {
           // Without a main view model MoveMode stays false, so the button starts in its non-move
           // look.
           if(CurrentMainViewModel != null)
            {
                MoveMode = CurrentMainViewModel.CanArticleMove;
            }

            MoveButtonContent = Translate("lblmove");
            var imageUri = MoveMode ? "pack://application:,,,/Resources/ready.png" : "pack://application:,,,/Resources/Move.png";
            MoveButtonBackground = SetBackgroundImage(imageUri);

            // With no current employee, or one without AllowPosSetting, the button stays
            // collapsed.
            var flag = CurrentEmployee != null && CurrentEmployee.AllowPosSetting;
            MoveButtonVisibility = flag ? Visibility.Visible : Visibility.Collapsed;
        }

        public bool SearchFlag
        {
            get { return _SearchFlag; }
            set
            {
                _SearchFlag = value;
                OnPropertyChanged(nameof(SearchFlag));
            }
        }

        public string ArticleSearchText
        {
            get { return _ArticleSearchText; }
            set
            {
                _ArticleSearchText = value;
                // The search runs before the change notification, so by the time bindings see the
                // new text, the suggestion list and the main view model have already been updated.
                SearchArticles();
               
                OnPropertyChanged(nameof(ArticleSearchText));
            }
        }

        public List<string> ArticlesItemsList
        {
            get { return _ArticlesItemsList; }
            set
            {
                _ArticlesItemsList = value;
                OnPropertyChanged(nameof(ArticlesItemsList));
            }
        }

        public string SelectedArticle
        {
            get { return _SelectedArticle; }
            set
            {
                _SelectedArticle = value;
                OnPropertyChanged(nameof(SelectedArticle));
            }
        }

     
        public void SearchArticles()
        {
            try
            {
                // Null, empty or whitespace-only text skips matching and goes to the else branch,
                // which sends the text with null lists to the main view model.
                if (!string.IsNullOrWhiteSpace(ArticleSearchText) && ArticleSearchText.Length > 0)
                {
                    // Keywords are lower-cased once. Consecutive spaces yield empty keywords,
                    // which Contains treats as matching every description. Example: "cola zero"
                    // becomes "cola" and "zero", matching "Coca Cola Zero" but not "Cola Light".
                    var keyWords = ArticleSearchText.ToLower().Split(new char[] { ' ', '\u0001' });
                    _ArticlesItemsList = new List<string>();
                    lgrouplist = new List<LayoutGroup>();
                    // Throws when there is no main view model or no selected point of sale; the
                    // catch below reports it through HandleGeneralError.
                    lgrouplist = CurrentMainViewModel.SelectedPosPoint.Layout.LayoutGroups();
                    LayoutGroupItem = new List<LayoutGroupItem>();

                    // Flattens the items of every group into one list, so matching and the main
                    // view model work on a single sequence.
                    foreach (LayoutGroup item in lgrouplist)
                    {
                        foreach(LayoutGroupItem items in item.LayoutItems)
                        {
                            LayoutGroupItem.Add(items);
                           
                        }
                    }
                    foreach (LayoutGroupItem item in LayoutGroupItem)
                    {
                        // An item matches only when every keyword appears in its lower-cased
                        // description.
                        if (keyWords.All(key => item.PosItem.Description.ToLower().Contains(key)))
                        {
                            // A description shared by several items is listed once, while
                            // LayoutGroupItem still holds every item.
                            if (!_ArticlesItemsList.Contains(item.PosItem.Description))
                                _ArticlesItemsList.Add(item.PosItem.Description);
                        }
                    }
                    // When nothing matches, the translated no-results text is added as the only entry.
                    if (ArticlesItemsList.Count == 0)
                    {
                        _ArticlesItemsList.Add(Translate("msgnoresultsfound"));
                    }
                    // Assigning the same list back through the property raises the change
                    // notification that the direct field edits above did not.
                    ArticlesItemsList = _ArticlesItemsList;
                    // The full flattened item list goes along with the matching descriptions, not
                    // only the matched items.
                    DesignAutoSuggestArticleTab(ArticleSearchText, ArticlesItemsList,LayoutGroupItem);
                }
                else
                    DesignAutoSuggestArticleTab(ArticleSearchText,null,null );
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(SearchArticles));
            }
        }

        /// <summary>
        /// Forwards to the main view model and does nothing when none is set. The parameters shadow
        /// the property and field of the same names.
        /// </summary>
        private void DesignAutoSuggestArticleTab(string querySubbmited, List<string> ArticlesItemsList, List<LayoutGroupItem> LayoutGroupItem)
        {
            try
            {

                CurrentMainViewModel?.DesignAutoSuggestArticleTab(querySubbmited, ArticlesItemsList, LayoutGroupItem);
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(DesignAutoSuggestArticleTab));
            }
        }
        /// <summary>
        /// MoveMode can end up true only when the employee has AllowPosSetting and Flag is true;
        /// visibility depends on the permission alone. Example: Flag true with no AllowPosSetting
        /// gives MoveMode false and a collapsed button.
        /// </summary>
        public void SetMoveArticleButtonVisibility(bool Flag)
        {
            try
            {
               
               var flag = CurrentEmployee != null && CurrentEmployee.AllowPosSetting;
                MoveMode = flag && Flag;
                MoveButtonVisibility = flag ? Visibility.Visible : Visibility.Collapsed;
                

            }
            catch( Exception ex)
            {
                HandleGeneralError(ex , nameof(SetMoveArticleButtonVisibility));
            }

        }
        /// <summary>
        /// The setter swaps the button image and caption to match the new mode before notifying, so
        /// every assignment keeps the button's look in step.
        /// </summary>
        public bool MoveMode
        {
            get { return _MoveMode; }
            set
            {
                _MoveMode = value;
                var imageUri = MoveMode ? "pack://application:,,,/Resources/ready.png" : "pack://application:,,,/Resources/Move.png";
                MoveButtonBackground = SetBackgroundImage(imageUri);
                MoveButtonContent = MoveMode ? Translate("BTNREADY") : Translate("lblmove");
                OnPropertyChanged(nameof(MoveMode));

            }
        }

        public Visibility MoveButtonVisibility
        {
            get { return _MoveButtonVisibility; }
            set
            {
                _MoveButtonVisibility = value;
                OnPropertyChanged(nameof(MoveButtonVisibility));
            }
        }
        public System.Windows.Media.ImageSource MoveButtonBackground
        {
            get { return _MoveButtonBackground; }
            set
            {
                _MoveButtonBackground = value; OnPropertyChanged(nameof(MoveButtonBackground));
            }
        }

        public string MoveButtonContent
        {
            get { return _MoveButtonContent; }
            set { _MoveButtonContent = value; OnPropertyChanged(nameof(MoveButtonContent)); }
        }
        public ICommand MoveArticle
        {
            get
            {
                // Created once and cached. Each run flips MoveMode and copies it to the main view
                // model's CanArticleMove, which the constructor of a later instance reads back.
                return _MoveArticle ?? (_MoveArticle = new CommandHandler((param) =>
                {

                    {
                        MoveMode = !MoveMode;
                        var imageUri = MoveMode ? "pack://application:,,,/Resources/ready.png" : "pack://application:,,,/Resources/Move.png";
                        MoveButtonBackground = SetBackgroundImage(imageUri);
                        MoveButtonContent = MoveMode ? Translate("BTNREADY") : Translate("lblmove");
                        CurrentMainViewModel.CanArticleMove = MoveMode;


                    }

                }
                , true));
            }
        }
    }
}
