/*
 * Holds one table on a floor plan as a bindable view model. It carries the position, size,
 * description, background image or colour, and the open total of the table's items. Either
 * constructor sets PosTable, picks the background in SetLayout, and sums item amounts in
 * RefreshItems. The Total setter keeps the display text and its visibility in step with the value.
 * Every setter raises PropertyChanged with its property name, and errors in refresh, layout and
 * colour parsing go to HandleGeneralError.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using Colors = System.Windows.Media.Colors;
using Club_BarTender_Wpf.ViewsModel;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;

namespace Club_BarTender_Wpf.Customs
{
  public class PosTableItem : BaseViewModel
  {
    private double _left;
    private double _top;
    private bool _isSelected;
    private string _description;
    private ImageSource _backgroundImage;
    private SolidColorBrush _backgroundColor;
    private decimal _total;
    private string _TotalAmountToDisplay;
    private Visibility _TotalAmountVisibility;
    private double _width;
    private double _height;
    private bool _canMove = false;
    private bool _IsEnabled;
    private decimal _WidthFactor;
    private decimal _HeightFactor;

    public double Left
    {
      get => _left; set
      {
        _left = value;
        OnPropertyChanged("Left");
      }
    }
    public double Top
    {
      get => _top; set
      {
        _top = value;
        OnPropertyChanged("Top");
      }
    }
    public bool IsSelected
    {
      get => _isSelected; set
      {
        _isSelected = value;
        OnPropertyChanged("IsSelected");
      }
    }
    public string Description
    {
      get => _description; set
      {
        _description = value;
        OnPropertyChanged("Description");
      }
    }
    public ImageSource BackgroundImage
    {
      get => _backgroundImage; set
      {
        _backgroundImage = value;
        OnPropertyChanged("BackgroundImage");
      }
    }

    public SolidColorBrush BackgroundColor
    {
      get => _backgroundColor;
      set
      {
        _backgroundColor = value;
        OnPropertyChanged("BackgroundColor");
      }
    }
    public string TotalAmountToDisplay
    {
      get => _TotalAmountToDisplay; set
      {
        _TotalAmountToDisplay = value;
        OnPropertyChanged("TotalAmountToDisplay");
      }
    }
    public Visibility TotalAmountVisibility
    {
      get => _TotalAmountVisibility; set
      {
        _TotalAmountVisibility = value;
        OnPropertyChanged("TotalAmountVisibility");
      }
    }
    public decimal Total
    {
      get => _total;
      set
      {
        _total = value;
        // Zero hides the amount: the text becomes empty and the visibility Collapsed. Otherwise
        // the amount is rounded by ConnectedUser.RoundMoneyCurrency and shown.
        TotalAmountToDisplay = (value != 0) ? ConnectedUser.RoundMoneyCurrency(value).ToString() : string.Empty;
        TotalAmountVisibility = (value != 0) ? Visibility.Visible : Visibility.Collapsed;
        OnPropertyChanged("Total");
      }
    }

    public double Width
    {
      get => _width; set
      {
        _width = value;
        OnPropertyChanged("Width");
      }
    }
    public double Height
    {
      get => _height; set
      {
        _height = value;
        OnPropertyChanged("Height");
      }
    }
    public PosTable PosTable { get; private set; }

    /// <summary>
    /// The collection passed in by the first constructor and kept as given; the second constructor
    /// leaves it null.
    /// </summary>
    public System.Collections.ObjectModel.ObservableCollection<PosTableItem> Buttons;

    public bool CanMove
    {
      get
      {
        return _canMove;
      }
      set
      {
        _canMove = value;
        OnPropertyChanged("CanMove");
      }
    }

    public bool IsEnabled
    {
      get => _IsEnabled; set
      {
        _IsEnabled = value;
        OnPropertyChanged("IsEnabled");
      }
    }
    public decimal WidthFactor
    {
      get => _WidthFactor; set
      {
        _WidthFactor = value;
        OnPropertyChanged("WidthFactor");
      }
    }
    public decimal HeightFactor
    {
      get => _HeightFactor; set
      {
        _HeightFactor = value;
        OnPropertyChanged("HeightFactor");
      }
    }

    /// <summary>
    /// Takes a preloaded item table and the shared button collection, but does not copy X and Y
    /// into Left and Top.
    /// </summary>
    public PosTableItem(PosTable posTable, DLPos.STPOSTABLEITEMDataTable items, ObservableCollection<PosTableItem> buttons)
    {
      PosTable = posTable;
      Buttons = buttons;
      Description = PosTable.Description;
      SetLayout(posTable);
      RefreshItems(items);
    }

    /// <summary>
    /// A failed lookup or a missing App leaves PosTable null and skips all initialisation, so
    /// description, position and total stay at their defaults.
    /// </summary>
    public PosTableItem(int posTableId)
    {
      PosTable = (Application.Current as App)?.ConnectedUser.PosTables.FindById(posTableId);
      if (PosTable != null)
      {
        Left = PosTable.X;
        Top = PosTable.Y;
        Description = PosTable.Description;
        SetLayout(PosTable);
        RefreshItems();
      }
    }

    public void RefreshItems(DLPos.STPOSTABLEITEMDataTable items = null)
    {
      try
      {
        // Resetting through the setter first also clears the display text and collapses the amount
        // before summing.
        Total = 0;

        // With no table passed, the table's own items are reloaded; a passed table is filtered by
        // table_id so rows for other tables are ignored.
        if (items == null)
        {

          PosTable.RefreshItems();
          items = PosTable.Items;
        }
        foreach (DLPos.STPOSTABLEITEMRow row in items)
        {
          if (row.table_id == PosTable.Id)
            Total += row.amount;
        }
        // Each += above already ran the Total setter, so the display text ends correct. This extra
        // notification repeats the final value for bindings.
        OnPropertyChanged("Total");
      }
      catch (Exception ex)
      {
        HandleGeneralError(ex, "RefreshItems");
      }
    }

    /// <summary>
    /// The colour decides first. Only tables without a colour use an image by layout type, and for
    /// other types a white background is used when a picture exists. With no picture in that case,
    /// neither the background image nor the colour is set.
    /// </summary>
    private void SetLayout(PosTable posTable)
    {
      try
      {
        //default values from db
        if (posTable.HasColor)
        {
          // Here no image is set, so the colour alone forms the background.
          SetBackgroundColor(posTable.Color);
        }
        else
        {
          switch (posTable.LayoutType)
          {
            case 1:
              BackgroundImage = SetBackgroundImage("pack://application:,,,/Resources/table2.png");
              break;
            case 2:
              BackgroundImage = SetBackgroundImage("pack://application:,,,/Resources/table2V.png");
              break;
            case 3:
              BackgroundImage = SetBackgroundImage("pack://application:,,,/Resources/table4.png");
              break;
            case 4:
              BackgroundImage = SetBackgroundImage("pack://application:,,,/Resources/table2x2.png");
              break;
            case 5:
              BackgroundImage = SetBackgroundImage("pack://application:,,,/Resources/table2x2V.png");
              break;
            case 6:
              BackgroundImage = SetBackgroundImage("pack://application:,,,/Resources/table6.png");
              break;
            case 7:
              BackgroundImage = SetBackgroundImage("pack://application:,,,/Resources/table6V.png");
              break;
            case 8:
              BackgroundImage = SetBackgroundImage("pack://application:,,,/Resources/table4R.png");
              break;
            case 9:
              BackgroundImage = SetBackgroundImage("pack://application:,,,/Resources/table2R.png");
              break;
            case 10:
              BackgroundImage = SetBackgroundImage("pack://application:,,,/Resources/Flower.png");
              break;
            case 11:
              BackgroundImage = SetBackgroundImage("pack://application:,,,/Resources/Plant.png");
              break;
            case 12:
              BackgroundImage = SetBackgroundImage("pack://application:,,,/Resources/table2RV.png");
              break;
            // Types outside 1 to 12 do not draw the stored picture; any existing image is cleared
            // and the background is set to white.
            default:
              if (posTable.Picture != null)
              {
                if (posTable.Picture != null)
                {
                  try
                  {
                    // Don't set the background image here; instead, manage the background color
                    BackgroundImage = null; // Reset the background image
                    BackgroundColor = new SolidColorBrush(Colors.White); // Default background color
                  }
                  catch (Exception ex)
                  {
                    BackgroundImage = null; // Reset the background image in case of error
                    BackgroundColor = new SolidColorBrush(Colors.White); // Default background color
                  }
                }
              }
              break;
          }
        }
      }
      catch (Exception ex)
      {
        HandleGeneralError(ex, "SetLayout");
      }
    }

    /// <summary>
    /// Unpacks an ARGB int, with the highest byte as alpha.
    /// </summary>
    public void SetBackgroundColor(int color)
    {
      try
      {
        // The masks keep each byte in range even for negative ints: 0x80FF0000 as int gives alpha
        // 128, red 255, green 0, blue 0.
        BackgroundColor = new SolidColorBrush(
                Color.FromArgb(
                    (byte)((color >> 24) & 0xFF),  // Alpha component
                    (byte)((color >> 16) & 0xFF),  // Red component
                    (byte)((color >> 8) & 0xFF),   // Green component
                    (byte)(color & 0xFF)           // Blue component
                )
            );
      }
      catch (Exception ex)
      {
        HandleGeneralError(ex, "SetBackgroundColor");
      }

    }
  }
}
