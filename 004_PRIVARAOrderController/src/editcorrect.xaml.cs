/*
 * Backs a WPF window for editing colour correction presets stored in a database. A grid lists the
 * presets, and picking one copies its YMCD and APF columns into an ImageSourceController, which
 * previews a sample image with those settings. Changes are written back through a formatted SQL
 * update. CheckDirty joins the window's own edit flag with the controller's flag and asks the user
 * before a selection change, copy, default change or close; when the user cancels during a
 * selection change it puts the grid back on the old row. After every successful update the list is
 * reloaded and the row that was selected before the update is selected again.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Data;
using Microsoft.Win32;
using PRIVARA.OrderController.DB;
using PRIVARA.OrderController.DB.Config;
using PRIVARA.OrderController.Imaging;
using PRIVARA.OrderController.Properties;
using PRIVARA.OrderController.SummarySheet.Properties;


namespace PRIVARA.OrderController
{
	///	<summary>
	///	Interaction logic for EditCorrect.xaml
	///	</summary>
	///
	public partial class EditCorrect : OwnerWindowPlacement, INotifyPropertyChanged
	{
        /// <summary>
        /// Parameterless delegate types that give the anonymous methods passed to
        /// Dispatcher.BeginInvoke a concrete type.
        /// </summary>
        delegate void SetOnDirty();
        delegate void InitialUpdate();
        delegate void ReselectItem();
        delegate void UpdateListDelegate();

        // DRDE-52 : Correction count limit
        private const int CorrectLimit = 100;

		/// <summary>
		/// SQLDefFile is set in the constructor, and it must be set before any Execute call can
		/// find its statement.
		/// </summary>
		private OrderDBAccessor DB = new OrderDBAccessor();

        /// <summary>
        /// Set through OnDirty when the name text or favourite check changes; edits to image
        /// parameters are tracked separately by the controller's own Dirty flag.
        /// </summary>
        private bool _dirty = false;
        /// <summary>
        /// True only while the queued reselect in CheckDirty restores the previous row, so
        /// OnSelectionChanged ignores that change instead of prompting again.
        /// </summary>
        private bool _reselecting = false;
        private ConfigTableAdapter _config = new ConfigTableAdapter();
        private ImageSourceController _imageSourceController = new ImageSourceController();

        #region INotif
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The row whose values are loaded in the editor. After a cancelled selection change it
        /// still points to the old row, and the reselect uses it to restore the grid. Its setter
        /// raises no notification, so UpdateEditor raises it explicitly.
        /// </summary>
        public DataRowView SelectedItem { get; set; }

        /// <summary>
        /// The getter is true if either flag is set. Setting false also clears the controller's
        /// flag, but setting true leaves that flag unchanged. Every set raises a change
        /// notification.
        /// </summary>
        public bool Dirty
        {
            get
            {
                return (_dirty || _imageSourceController.Dirty) ? true : false;
            }
            set
            {
                _dirty = value;

                if( !value ) _imageSourceController.Dirty = false;

                OnPropertyChanged( this.GetPropSym< EditCorrect, bool >( o => o.Dirty ) );
            }
        }

        public void OnPropertyChanged( string in_propertyName )
        {
            if ( PropertyChanged != null )
            {
                PropertyChanged( this, new PropertyChangedEventArgs( in_propertyName ) );
            }
        }
        #endregion

        /// <summary>
        /// Combined with the application's SQL folder. The enum member names, turned into text with
        /// ToString, are the statement keys in this file, so renaming a member breaks the lookup.
        /// </summary>
        const string SQLFile = "OrderController.EditCorrect.xml";
        private enum EditCorrectSQL
        {
            PresetList,
            UpdatePreset,
            PresetInfo,
        }
        
        /// <summary>
        /// The window-wide DataContext is the image controller, while the name box and favourite
        /// check bind to this window's SelectedItem. The SQL file path is set before the default
        /// preset row is loaded, because that load is the first query.
        /// </summary>
        public EditCorrect()
		{
			this.InitializeComponent();

            this.DataContext = _imageSourceController;
            _correctName.DataContext = this;
            _favorites.DataContext = this;

            // SQL file.
            DB.SQLDefFile = Path.Combine( (App.Current as App).SQLFolder, SQLFile );
            _defaultCorrection.DataContext = DB.Execute( EditCorrectSQL.PresetInfo.ToString(), new object[] { App.Current.AppConfig.DefaultColorCollectionID } ) as DataView;

			// load configuration.
			_config.Load();

            // The AdobeRGB input profile selects the Adobe colour context; any other profile
            // leaves the default context null.
            ImageSourceController.DefaultColorContext = 
                (_config.InputProfile == InputProfileType.AdobeRGB) ? ImageSourceController.AdobeColorContext : 
                null;
		}

		/// <summary>
		/// UpdateList runs at once and selects the first row. The queued image setup runs after it,
		/// and the handlers that set Dirty are attached in a later queued call. That way, text and
		/// check changes caused by loading the first row are not counted as edits.
		/// </summary>
		private void OnLoaded( object in_sender, RoutedEventArgs in_e )
		{
            this.Dispatcher.BeginInvoke(
                (InitialUpdate)delegate()
                {
                    try
                    {
                        // A major OS version of 6 or higher previews in Rgba128Float; older
                        // systems use Bgr24.
                        if( Environment.OSVersion.Version.Major >= 6 ) // If OS is Vista or later.
                        {
                            _imageSourceController.ViewFormat = System.Windows.Media.PixelFormats.Rgba128Float;
                        }
                        else
                        {
                            _imageSourceController.ViewFormat = System.Windows.Media.PixelFormats.Bgr24;
                        }

                        _imageSourceController.Parameter.Step = (ImageCorrectionStep)_config.CorrectionStep;
                        _imageSourceController.MaxPixelSize = 480;

                        // Any failure while loading the saved sample path is swallowed, so the
                        // window still opens with an empty preview.
                        _imageSourceController.Path = new Uri( Settings.Default.CorrectionSample );
                        _imageSourceController.UseThumbnail = false;
                        _imageSourceController.LoadImage( false );
                    }
                    catch ( Exception )
                    {
                    }
                } );

            UpdateList();

            this.Dispatcher.BeginInvoke(
                (SetOnDirty)delegate
                {
                    _correctName.TextChanged += OnDirty;
                    _favorites.Checked += OnDirty;
                    _favorites.Unchecked += OnDirty;
                } );
		}

		/// <summary>
		/// Runs on each grid selection change, apart from the programmatic reselect that
		/// _reselecting marks.
		/// </summary>
		private void OnSelectionChanged( object in_sender, SelectionChangedEventArgs in_e )
		{
            if ( _reselecting )
            {
                return;
            }

            // The row being left is passed to CheckDirty, so pending edits are saved to that row
            // and not to the newly selected one. A Cancel result leaves the editor unchanged, and
            // CheckDirty has already queued the grid's return to the old row.
            if ( in_e.RemovedItems.Count > 0 &&
                 CheckDirty( in_e.RemovedItems[ 0 ] as DataRowView, true ) == MessageBoxResult.Cancel )
            {
                return;
            }

            if ( in_e.AddedItems.Count > 0 )
            {
                UpdateEditor( in_e.AddedItems[ 0 ] as DataRowView );
            }
		}

        /// <summary>
        /// A null argument reloads SelectedItem's stored values, which throws away unsaved edits.
        /// The Copy and Default buttons use this after the user answers No.
        /// </summary>
        private void UpdateEditor( DataRowView in_view = null )
        {
            if ( in_view == null )
            {
                in_view = SelectedItem;
            }

            SelectedItem = in_view;
            OnPropertyChanged( this.GetPropSym< EditCorrect, DataRowView >( o => o.SelectedItem ) );

            CreateCorrectionParam( _imageSourceController, in_view );
            // Cleared last: the SelectedItem notification above updates the bound name and
            // favourite controls, their change events set Dirty, and this line resets it.
            Dirty = false;
        }

        /// <summary>
        /// Each column is unboxed as Int64 and then narrowed to int, so a column holding any other
        /// boxed type, or DBNull, throws InvalidCastException. Any APF_FLG value other than zero
        /// counts as true. BLACK feeds Density. After the copy, the step is taken from the
        /// configuration and Parameter.Dirty is cleared, so loading a preset is not counted as an
        /// edit.
        /// </summary>
        private void CreateCorrectionParam( ImageSourceController in_imageSource, DataRowView in_row )
        {
            var colorCorrectionImageParam = new CorrectionParam();

            // set parameter.
            // update YMCD
            colorCorrectionImageParam.Ymcd.Yellow = (int)(Int64)( in_row[ "YELLOW" ] );
            colorCorrectionImageParam.Ymcd.Magenta = (int)(Int64)( in_row[ "MAGENTA" ] );
            colorCorrectionImageParam.Ymcd.Cyan = (int)(Int64)( in_row[ "CYAN" ] );
            colorCorrectionImageParam.Ymcd.Density = (int)(Int64)( in_row[ "BLACK" ] );

            // update APF
            colorCorrectionImageParam.Apf.Correct = ( (Int64)( in_row[ "APF_FLG" ] ) != 0 );
            colorCorrectionImageParam.Apf.Scene = (ApfScene)(int)(Int64)( in_row[ "APF_MODE" ] );
            colorCorrectionImageParam.Apf.SceneLevel = (int)(Int64)( in_row[ "APF_LEVEL" ] );
            colorCorrectionImageParam.Apf.Color = (ApfColor)(int)(Int64)( in_row[ "COLOR_MODE" ] );
            colorCorrectionImageParam.Apf.NoiseLevel = (int)(Int64)( in_row[ "NOIZE_LEVEL" ] );
            colorCorrectionImageParam.Apf.FleshLevel = (int)(Int64)( in_row[ "FLESH_LEVEL" ] );
            colorCorrectionImageParam.Apf.Sharpness = (int)(Int64)( in_row[ "SHARPNESS" ] );
            colorCorrectionImageParam.Apf.Brightness = (int)(Int64)( in_row[ "BRIGHTNESS" ] );
            colorCorrectionImageParam.Apf.Contrast = (int)(Int64)( in_row[ "CONTRAST" ] );
            colorCorrectionImageParam.Apf.Saturation = (int)(Int64)( in_row[ "SATURATION" ] );

            in_imageSource.Parameter.Copy( colorCorrectionImageParam );
            in_imageSource.Parameter.Step = (ImageCorrectionStep)_config.CorrectionStep;
            in_imageSource.Parameter.Dirty = false;
        }

        /// <summary>
        /// Reloads the preset list and rebinds the grid. If no row is selected afterwards, the
        /// first row is selected, which runs OnSelectionChanged and loads that row.
        /// </summary>
        private void UpdateList()
        {
            var list = DB.Execute( EditCorrectSQL.PresetList.ToString (), new object[]{CorrectLimit} ) as DataView;
            _correctDataGrid.ItemsSource = list;

            if ( _correctDataGrid.SelectedIndex == -1 )
            {
                _correctDataGrid.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Returns Yes when nothing is pending or the edits were saved, No when the user chose to
        /// discard them, and Cancel when the caller must abort. Both Yes and No clear Dirty; with
        /// No the edited values stay in the controller until the caller loads a row. in_view names
        /// the row to save into and defaults to SelectedItem.
        /// </summary>
        private MessageBoxResult CheckDirty(
            DataRowView in_view = null,
            bool in_selectionChanging = false )
        {
            MessageBoxResult result = MessageBoxResult.Yes;

            if( Dirty )
            {
                // A disabled Update button is taken to mean the values cannot be saved, so the
                // user is only offered the choice to discard them.
                if ( _btnUpdate.IsEnabled == false )
                { 
                    var message = PRIVARA.OrderController.SummarySheet.Properties.Resources.Str_Msg_InvalidValue + "\n"
                                + PRIVARA.OrderController.SummarySheet.Properties.Resources.Str_Msg_Discard;
                    result = MessageBox.Show(
                        message,  
                        PRIVARA.OrderController.SummarySheet.Properties.Resources.Str_Msg_Confirm,
                        MessageBoxButton.YesNo, MessageBoxImage.Question, 
                        MessageBoxResult.No );
                    // Maps the discard prompt onto the three-way result: answering Yes (discard)
                    // returns No, and answering No (keep editing) returns Cancel.
                    if( result == MessageBoxResult.Yes ) result = MessageBoxResult.No;
                    else result = MessageBoxResult.Cancel;
                }
                else
                {
                    result = MessageBox.Show(
                        PRIVARA.OrderController.SummarySheet.Properties.Resources.Str_Msg_UpdateChanges, 
                        PRIVARA.OrderController.SummarySheet.Properties.Resources.Str_Msg_Confirm,
                        MessageBoxButton.YesNoCancel, MessageBoxImage.Question, 
                        MessageBoxResult.Cancel );

                    if( result == MessageBoxResult.Yes )
                    {
                        if ( in_view == null )
                        {
                            in_view = SelectedItem;
                        }

                        var param = _imageSourceController.Parameter;
                        var ymcd = param.Ymcd;
                        var apf = param.Apf;

                        // The values must follow the same order as UpdatePreset's default array
                        // and the statement's placeholders: name, favourite, cyan, magenta,
                        // yellow, density, then the ten APF values.
                        this.UpdatePreset(
                                new object[] { in_view[ "CORRECTION_ID" ] },
                                new object[]
                                {
                                    _correctName.Text,
                                    ((long)(_favorites.IsChecked.Value ? 1 : 0)),
                                    ((long)ymcd.Cyan),
                                    ((long)ymcd.Magenta),
                                    ((long)ymcd.Yellow),
                                    ((long)ymcd.Density),
                                    ((long)(apf.Correct ? 1 : 0)),
                                    ((long)(int)apf.Scene),
                                    ((long)apf.SceneLevel),
                                    ((long)(int)apf.Color),
                                    ((long)apf.NoiseLevel),
                                    ((long)apf.FleshLevel),
                                    ((long)apf.Sharpness),
                                    ((long)apf.Brightness),
                                    ((long)apf.Contrast),
                                    ((long)apf.Saturation),
                                },
                                in_selectionChanging );

                        // Edits that could not be stored stay pending, so the caller must abort.
                        if ( Dirty ) result = MessageBoxResult.Cancel;
                    }
                }

                if( result == MessageBoxResult.Cancel )
                {
                    if( in_selectionChanging )
                    {
                        // The reselect is queued because the grid is still in the middle of its
                        // own selection change. _reselecting keeps that programmatic change from
                        // prompting again.
                        this.Dispatcher.BeginInvoke(
                            (ReselectItem)delegate
                            {
                                _reselecting = true;
                                _correctDataGrid.SelectedItem = SelectedItem;
                                _correctDataGrid.ScrollIntoView( SelectedItem );
                                _reselecting = false;
                            } );
                    }
                }
                else
                {
                    Dirty = false;
                }
            }

            return result;
        }

        private void OnDirty( object in_sender, EventArgs in_e )
        {
            Dirty = true;
        }

        /// <summary>
        /// A Cancel result keeps the window open; Yes or No lets it close.
        /// </summary>
        private void OnClosing( object in_sender, System.ComponentModel.CancelEventArgs in_e )
        {
            MessageBoxResult result = CheckDirty();
            if( result == MessageBoxResult.Cancel )
            {
                in_e.Cancel = true;
                return;
            }
        }

		private void OnBtnClose( object in_sender, RoutedEventArgs in_e )
		{
			Close();
		}

		/// <summary>
		/// Saves the editor's current values into the preset selected in the grid.
		/// </summary>
		private void OnBtnUpdate( object in_sender, RoutedEventArgs in_e )
		{
            this.UpdatePreset( new object[]{ _correctDataGrid.SelectedValue } );
		}

        /// <summary>
        /// Pending edits are resolved first. With No, the stored values are reloaded, so the values
        /// copied are the saved preset and not the discarded edits. IDs are compared as longs
        /// parsed from their text, so the source row is shown apart from every other row.
        /// </summary>
        private void OnBtnCopy(object in_sender, RoutedEventArgs in_e)
        {
			var result = CheckDirty();
            switch ( result )
            {
                case MessageBoxResult.Cancel:
                    return;
                case MessageBoxResult.No:
                    UpdateEditor( null );
                    break;
            }

            CopyCorrect copyCorrect = new CopyCorrect();
            copyCorrect.Owner = this;
            copyCorrect.CorrectDataSrc.ItemsSource = 
                _correctDataGrid.ItemsSource.Cast< DataRowView >().Where(
                    o => long.Parse( o[ "CORRECTION_ID" ].ToString() ) == long.Parse( _correctDataGrid.SelectedValue.ToString() ) );
            copyCorrect.CorrectData.ItemsSource = 
                _correctDataGrid.ItemsSource.Cast< DataRowView >().Where(
                    o => long.Parse( o[ "CORRECTION_ID" ].ToString() ) != long.Parse( _correctDataGrid.SelectedValue.ToString() ) );
            
            if ( copyCorrect.ShowDialog() == true )
            {
                // The rows ticked in the dialog all receive the editor's current values in a
                // single update.
                var targetIDs =
                    copyCorrect.CorrectData.SelectedItems.Cast< DataRowView >().Select(
                        o => o[ "CORRECTION_ID" ] ).ToArray();
                this.UpdatePreset( targetIDs );

                // After the list is rebuilt, the grid moves to the first target row, and its
                // selection change loads that row's values into the editor.
                var item = _correctDataGrid.Items.Cast< DataRowView >().Where(
                    o => o[ "CORRECTION_ID" ].ToString() == targetIDs[ 0 ].ToString() ).First();
                _correctDataGrid.SelectedItem = item;
                _correctDataGrid.ScrollIntoView( _correctDataGrid.SelectedItem );
            }
        }

        /// <summary>
        /// in_param defaults to the editor's values. The target IDs are not bound as parameters;
        /// they are joined into text and formatted into the statement, so IDs 3, 7 and 12 become
        /// "3, 7, 12". When the update fails, the method returns with Dirty still set, and
        /// CheckDirty relies on this to report Cancel.
        /// </summary>
        private void UpdatePreset( object[] in_targetIDs, object[] in_param = null,
            bool in_selectionChanging = false )
        {
            // Read before the update because UpdateList replaces ItemsSource. The list is then
            // reselected by this ID and not by the row object.
            object id = _correctDataGrid.SelectedValue;
            object[] param = in_param ?? new object[]
            {
                _correctName.Text,
                ((long)(_favorites.IsChecked.Value ? 1 : 0)),
                ((long)_imageSourceController.Parameter.Ymcd.Cyan),
                ((long)_imageSourceController.Parameter.Ymcd.Magenta),
                ((long)_imageSourceController.Parameter.Ymcd.Yellow),
                ((long)_imageSourceController.Parameter.Ymcd.Density),
                ((long)(_imageSourceController.Parameter.Apf.Correct == true ? 1 : 0)),
                ((long)(int)(_imageSourceController.Parameter.Apf.Scene)),
                ((long)_imageSourceController.Parameter.Apf.SceneLevel),
                ((long)(int)(_imageSourceController.Parameter.Apf.Color)),
                ((long)_imageSourceController.Parameter.Apf.NoiseLevel),
                ((long)_imageSourceController.Parameter.Apf.FleshLevel),
                ((long)_imageSourceController.Parameter.Apf.Sharpness),
                ((long)_imageSourceController.Parameter.Apf.Brightness),
                ((long)_imageSourceController.Parameter.Apf.Contrast),
                ((long)_imageSourceController.Parameter.Apf.Saturation),
            };

            if( !(bool)DB.ExecFormattedSQL(
                EditCorrectSQL.UpdatePreset.ToString(), param, new object[] {string.Join(", ",in_targetIDs)} ) )
            {
                Trace.WriteLine( "EditCorrectSQL.UpdatePreset is failed" );
                return;
            }

            Dirty = false;

            var delegateFunc = (UpdateListDelegate) delegate()
                {
                    UpdateList();
                    _correctDataGrid.SelectedValue = id;
                };
            // During a selection change the reload is queued, so the grid's items are not replaced
            // inside its own SelectionChanged handling.
            if ( in_selectionChanging )
            {
                this.Dispatcher.BeginInvoke( delegateFunc );
            }
            else
            {
                delegateFunc();
            }

            // Contains compares boxed objects with Equals, so an ID matches the configured default
            // only when both its boxed type and its value are equal. On a match, the default
            // preset panel is reloaded.
            if ( in_targetIDs.Contains( App.Current.AppConfig.DefaultColorCollectionID ) )
            {
                _defaultCorrection.DataContext = 
                    DB.Execute( 
                        EditCorrectSQL.PresetInfo.ToString(), 
                        new object[] { App.Current.AppConfig.DefaultColorCollectionID } ) as DataView;
            }
        }

        // DRDE-0027_EditCorrect - Clear Button Function
        private void OnBtnClear(object in_sender, RoutedEventArgs in_e)
        {
            // DRDE-0065_render in other language
            var result = MessageBox.Show(
                PRIVARA.OrderController.SummarySheet.Properties.Resources.Str_Msg_Clear, 
                PRIVARA.OrderController.SummarySheet.Properties.Resources.Str_Msg_Confirm, 
                MessageBoxButton.YesNo, 
                MessageBoxImage.Question, MessageBoxResult.No );

            // Unlike Copy and Default, Clear does not call CheckDirty first. After confirmation,
            // the PresetInfo row read with ID 0 overwrites every column of the selected preset,
            // including its name.
            if ( result != MessageBoxResult.Yes ) return;

            // A null view means the query failed; the preset is then left unchanged and only a
            // trace line is written.
            var clearedInfo = DB.Execute( 
                EditCorrectSQL.PresetInfo.ToString(), new object[] { 0 } ) as DataView;
            if ( clearedInfo == null )
            {
                Trace.WriteLine( "EditCorrectSQL.PresetInfo is failed" );
                return;
            }

            object[] correctionID = new object[]{ _correctDataGrid.SelectedValue };
            UpdatePreset( 
                correctionID,
                new object[]
                {
                    clearedInfo[0][ "NAME" ],
                    clearedInfo[0][ "FAVORITE" ],
                    clearedInfo[0][ "CYAN" ],
                    clearedInfo[0][ "MAGENTA" ],
                    clearedInfo[0][ "YELLOW" ],
                    clearedInfo[0][ "BLACK" ],
                    clearedInfo[0][ "APF_FLG" ],
                    clearedInfo[0][ "APF_MODE" ],
                    clearedInfo[0][ "APF_LEVEL" ],
                    clearedInfo[0][ "COLOR_MODE" ],
                    clearedInfo[0][ "NOIZE_LEVEL" ],
                    clearedInfo[0][ "FLESH_LEVEL" ],
                    clearedInfo[0][ "SHARPNESS" ],
                    clearedInfo[0][ "BRIGHTNESS" ],
                    clearedInfo[0][ "CONTRAST" ],
                    clearedInfo[0][ "SATURATION" ] } );
        }

        // DRDE-0028_EditCorrect - Default Button Function
        private void OnBtnDefault(object in_sender, RoutedEventArgs in_e)
        {
            // Pending edits are resolved as in OnBtnCopy before the user is asked to confirm the
            // new default.
            var result = CheckDirty();
            switch ( result )
            {
                case MessageBoxResult.Cancel:
                    return;
                case MessageBoxResult.No:
                    UpdateEditor( null );
                    break;
            }

            // DRDE-0065_render in other language
            result = MessageBox.Show(
                PRIVARA.OrderController.SummarySheet.Properties.Resources.Str_Msg_Update_Correction, 
                PRIVARA.OrderController.SummarySheet.Properties.Resources.Str_Msg_Confirm, 
                MessageBoxButton.YesNo, 
                MessageBoxImage.Question, 
                MessageBoxResult.No );
            if ( result != MessageBoxResult.Yes ) return;

            // Default Correction ナンバーを更新 （EML保存）
            App.Current.AppConfig.SetDefaultColorCollectionID( (long)_correctDataGrid.SelectedValue );

            // The selected ID is unboxed as long before it is stored in the configuration. The
            // panel is then refilled from the value the configuration now holds.
            _defaultCorrection.DataContext = 
                DB.Execute( 
                    EditCorrectSQL.PresetInfo.ToString(), 
                    new object[] { App.Current.AppConfig.DefaultColorCollectionID } ) as DataView;
        }

        /// <summary>
        /// The new sample path is saved to the user settings only after the image loads; if loading
        /// fails, the error message is shown and the old path is kept.
        /// </summary>
        private void OnBtnSelectSample( object in_sender, RoutedEventArgs in_e )
        {
            OpenFileDialog openSampleFileDialog = new OpenFileDialog();

            if ( openSampleFileDialog.ShowDialog( this ) == true )
            {
                try
                {
                    _imageSourceController.Path = new Uri( openSampleFileDialog.FileName );
                    _imageSourceController.LoadImage( false );

                    // Save Sample File Path
                    Settings.Default.CorrectionSample = openSampleFileDialog.FileName;
                    Settings.Default.Save();
                }
                catch( Exception ex )
                {
                    MessageBox.Show( ex.Message );
                }
            }
        }

        /// <summary>
        /// Opens the application's help file at a fixed topic page, with no parent control.
        /// </summary>
        private void OnBtnHelp(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Help.ShowHelp(
                null, App.Current.HelpFile,
                System.Windows.Forms.HelpNavigator.Topic, "/html/doc_4_16.htm" );
        }
	}
}
