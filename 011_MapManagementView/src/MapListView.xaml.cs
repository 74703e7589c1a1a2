/*
 * Shows a list of map images and hands changes out through events instead of changing its list
 * directly. A file picked in the dialog or dropped on the list is read into a Map with image bytes
 * and a name, then raised through AddMaps. The delete button asks for confirmation, then raises
 * the selected maps through DeleteMaps. The bound Maps collection is changed by AddMap, UpdateMap
 * and DeleteSelectedMaps. Selection changes keep IsAnyItemSelected current, and a double-click
 * raises OpenMapSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Drawing.Imaging;
using System.Drawing;
using Microsoft.Win32;
using log4net;
using WPFUtils;
using RalleBex.Data;

using MapManagementView.Properties;


namespace MapManagementView
{
	public partial class MapListView : UserControl
	{
		private static ILog s_Log = LogManager.GetLogger(typeof(MapListView));

        public delegate void OpenMapSettingsHandler(object sender, MapSettingsEventArgs e);
        public event OpenMapSettingsHandler OpenMapSettings = null;

		public event MapsEventHandler AddMaps = null;

		public event MapsEventHandler DeleteMaps = null;
        
		public event EventHandler CloseWindow = null;

        public ObservableCollection<Map> Maps
        {
            get { return (ObservableCollection<Map>)GetValue(MapsProperty); }
            set { SetValue(MapsProperty, value); }
        }

        public System.Windows.Size MapImageSize
        {
            get { return (System.Windows.Size)GetValue(MapImageSizeProperty); }
            set { SetValue(MapImageSizeProperty, value); }
        }

        public bool IsAnyItemSelected
        {
            get { return (bool)GetValue(IsAnyItemSelectedProperty); }
            set { SetValue(IsAnyItemSelectedProperty, value); }
        }

        /// <summary>
        /// Registered without a default value; the constructor gives each instance its own
        /// collection.
        /// </summary>
        public static readonly DependencyProperty MapsProperty =
             DependencyProperty.Register("Maps", typeof(ObservableCollection<Map>), typeof(MapListView), new UIPropertyMetadata());

        /// <summary>
        /// Defaults to 180 by 135.
        /// </summary>
        public static readonly DependencyProperty MapImageSizeProperty =
             DependencyProperty.Register("MapImageSize", typeof(System.Windows.Size), typeof(MapListView), new UIPropertyMetadata(new System.Windows.Size(180, 135)));

        public static readonly DependencyProperty IsAnyItemSelectedProperty =
             DependencyProperty.Register("IsAnyItemSelected", typeof(bool), typeof(MapListView), new UIPropertyMetadata(false));

        public MapListView()
        {
            // Set before InitializeComponent so that bindings created there find a collection;
            // UnselectItems runs after it because ListBoxMaps exists only once InitializeComponent
            // has run.
            Maps = new ObservableCollection<Map>();
            InitializeComponent();
            UnselectItems();
        }

        /// <summary>
        /// Returns the new Map, or null when the file is not a recognised image (after an error
        /// dialog) or when reading throws (after logging). It never adds to Maps itself; that is
        /// left to AddMaps handlers.
        /// </summary>
        public Map AddNewMap(string fileName)
        {
            try
            {
                Map map = new Map();
				ImageFormat imageFormat = Utils.GetImageFormat(fileName);

				if (imageFormat != null)
                {
					// Disposing the System.Drawing image once its bytes are copied releases the
					// image file.
					using (System.Drawing.Image fileImage = System.Drawing.Image.FromFile(fileName))
					{
						map.MapImage = BitmapUtils.ConvertImageToByteArray(fileImage, imageFormat);
					}

					int last = fileName.LastIndexOf(@"\");

					if (last != -1)
					{
						// The name is the text between the last backslash and the last dot, e.g.
						// C:\maps\floor1.png gives last = 7, dot = 14, Substring(8, 6) = "floor1".
						// A path with no backslash leaves MapName unset.
						map.MapName = fileName.Substring(last + 1, fileName.LastIndexOf(".") - last - 1);
					}

					List<Map> importMap = new List<Map>();
                    importMap.Add(map);
					if (AddMaps != null)
					{
						AddMaps(new MapsEventArgs(importMap));
					}
				}
				else
				{
					UserMessage userMessage = new UserMessage(ImageType.Error, Properties.Resources.RES_REPLACE_MAP, Properties.Resources.RES_NOT_IMAGE_FILE);
					userMessage.ShowDialog();
					return null;
				}

				return map;
            }
            catch (Exception ex)
            {
               s_Log.Error(ex);
            }

            return null;
        }

        /// <summary>
        /// Adds the map and makes it the only selected item.
        /// </summary>
        public void AddMap(Map map)
        {
            if (Maps!= null)
            {
                Maps.Add(map);
                ListBoxMaps.SelectedItems.Clear();
                ListBoxMaps.SelectedItems.Add(map);
            }
        }

        public void DeleteSelectedMaps()
        {
            if (ListBoxMaps.SelectedItems == null)
            {
                return;
            }

            // Removing a selected map from the bound collection also drops it from SelectedItems,
            // so this loop runs until the selection is empty. SelectedItem is always the first of
            // the remaining selected items.
            while (ListBoxMaps.SelectedItems.Count > 0)
            {
                Maps.Remove((Map)ListBoxMaps.SelectedItem);
            }
        }

        /// <summary>
        /// Copies the new values into the existing instance with the same MapId, so the list keeps
        /// its object; with no match nothing changes.
        /// </summary>
        public void UpdateMap(Map map)
        {
            var updateMaps = from m in Maps
                             where m.MapId == map.MapId
                             select m;

            // Count() and First() each run the query over Maps again.
            if (updateMaps != null && updateMaps.Count() > 0)
            {
                updateMaps.First().Copy(map);
            }
        }

        public void UnselectItems()
        {
            ListBoxMaps.SelectedItems.Clear();
        }

        /// <summary>
        /// Only the first dragged file is checked, with a lower-cased extension compared against
        /// the accepted image types; a missing file or any other extension gets
        /// DragDropEffects.None.
        /// </summary>
        private void ListBoxMaps_PreviewDragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop, true) == true)
            {
                string[] filenames = (string[])e.Data.GetData(DataFormats.FileDrop, true);

                if (filenames.Count() > 0)
                {
                    string filename = filenames[0];

                    if (!File.Exists(filename))
                    {
                        e.Effects = DragDropEffects.None;
                        return; 
                    }

                    FileInfo info = new FileInfo(filename);

                    if (info.Extension.ToLower() == ".bmp" ||
                        info.Extension.ToLower() == ".gif" ||
                        info.Extension.ToLower() == ".jpeg" ||
                        info.Extension.ToLower() == ".jpg" ||
                        info.Extension.ToLower() == ".jif" ||
                        info.Extension.ToLower() == ".jfif" ||
                        info.Extension.ToLower() == ".png")
                    {
                        e.Effects = DragDropEffects.All;
                    }
                    else
                    {
                        e.Effects = DragDropEffects.None; 
                    }
                }
            }
            // Set in every case, so no other handler receives this event.
            e.Handled = true;
        }

        /// <summary>
        /// Like drag enter, only the first dropped file is used. The event is marked handled only
        /// when a map was actually built.
        /// </summary>
        private void ListBoxMaps_PreviewDrop(object sender, DragEventArgs e)
        {
            string[] filenames = (string[])e.Data.GetData(DataFormats.FileDrop, true);
            if (filenames == null || filenames.Length == 0)
            {
                return;
            }

            Map newMap = AddNewMap(filenames[0]);
            if (newMap != null)
            {
                e.Handled = true;
            }
        }

        private void ListBoxMaps_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Map selectedMap = (Map)ListBoxMaps.SelectedValue;

            // Nothing is raised when no map is selected or nobody listens.
            if (OpenMapSettings != null && selectedMap != null)
            {
                OpenMapSettings(this, new MapSettingsEventArgs(selectedMap));
            }
        }

        private void bt_DeleteMap_Click(object sender, RoutedEventArgs e)
        {
			UserMessage userMessage = new UserMessage(ImageType.Question, Properties.Resources.CAP_DELETE_MAPS, Properties.Resources.MSG_DELETE_MAPS);
			// ShowDialog returns a nullable bool, so only an explicit false cancels; a null result
			// continues to the delete.
			if (userMessage.ShowDialog() == false)
			{
				return;
			}
            

            if (DeleteMaps != null && ListBoxMaps.SelectedItems != null && ListBoxMaps.SelectedItems.Count > 0)
            {
                // The selected maps are copied into a new list, so handlers get a fixed set even
                // if the selection changes while they run.
                List<Map> maps = new List<Map>();
                foreach (var m in ListBoxMaps.SelectedItems)
                {
                    maps.Add((Map)m);
                }
                DeleteMaps(new MapsEventArgs(maps));
            }
        }

        /// <summary>
        /// Allows a single file; cancelling the dialog does nothing, and the returned map is not
        /// used here.
        /// </summary>
        private void bt_AddMap_Click(object sender, RoutedEventArgs e)
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = Properties.Resources.RES_FILTER;
            openFileDialog.InitialDirectory = @"C:\";
            openFileDialog.Title = Properties.Resources.CAP_FILE_DIALOG;
            openFileDialog.Multiselect = false;
            
            var result = openFileDialog.ShowDialog();
            if (result == true)
            {
                AddNewMap(openFileDialog.FileName);
            }
        }

        private void ListBoxMaps_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // IsAnyItemSelected is false for a null or empty selection and true otherwise.
            if (ListBoxMaps.SelectedItems == null || ListBoxMaps.SelectedItems.Count == 0)
            {
                IsAnyItemSelected = false;
                return;
            }
            IsAnyItemSelected = true;
        }

        private void bt_WindowClose_Click(object sender, RoutedEventArgs e)
        {
            if (CloseWindow != null)
            {
                CloseWindow(this, new EventArgs());
            }
        }
    }
}
