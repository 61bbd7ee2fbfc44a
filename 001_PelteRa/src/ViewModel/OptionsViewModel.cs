/*
 * View model for an options dialog that selects a recipe and a layer. At construction it scans a
 * fixed folder of recipe files, keeping each file that holds an integer sensor-type value, keyed
 * by file name without extension; the distinct values found become SensorTypes. Setting
 * SelectedSensorType rebuilds Recipes from that map, and the constructor sets it from the sensor
 * type it receives. It creates its own OptionsView bound to itself, and CloseCommand closes that
 * window.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using PelteRa.View;

namespace PelteRa.ViewModel
{
    internal class OptionsViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Stays null when no recipe file yields a sensor type, because LoadRecipeList returns
        /// before assigning it.
        /// </summary>
        public ObservableCollection<string> SensorTypes { get; private set; }
        public ObservableCollection<string> Recipes { get; private set; }
        /// <summary>
        /// Offers layers 1 to 9; the initial selection is 1.
        /// </summary>
        public ObservableCollection<int> Layers { get; }
        private string _selectedRecipe;
        private string _selectedSensorType;
        private int _selectedLayer;
        private ICommand _closeCommand;
        private const string RecipeFolder = @"C:\OblaRa\SDK Recipes\";
        private const string SensorTypeKey = "\"sensor_type\":";
        private readonly Dictionary<string, string> _recipes = new Dictionary<string, string>();
        public OptionsView View;

        public OptionsViewModel(int sensorType)
        {
            Recipes = new ObservableCollection<string>();
            Layers = new ObservableCollection<int>{1,2,3,4,5,6,7,8,9 };
            _selectedLayer = 1;
            // Must run before SelectedSensorType is set, since that setter filters the map this
            // fills.
            LoadRecipeList();
            // Matching is by string, so sensor type 3 matches a stored "3" but not a stored "03",
            // even though both parse as integers.
            SelectedSensorType = sensorType.ToString();

            View = new OptionsView { DataContext = this };
        }

        public string SelectedSensorType
        {
            get => _selectedSensorType;
            set
            {
                _selectedSensorType = value;
                // A new collection replaces the old one instead of being edited in place, so the
                // Recipes change notification below is what updates bindings.
                Recipes = new ObservableCollection<string>(GetRecipes(_selectedSensorType));
                OnPropertyChanged(nameof(SelectedSensorType));
                OnPropertyChanged(nameof(Recipes));
            }
        }
        public string SelectedRecipe
        {
            get => _selectedRecipe;
            set
            {
                _selectedRecipe = value;
                OnPropertyChanged(nameof(SelectedRecipe));
            }
        }
        public int SelectedLayer
        {
            get => _selectedLayer;
            set
            {
                _selectedLayer = value;
                OnPropertyChanged(nameof(SelectedLayer));
            }
        }
        public ICommand CloseCommand
        {
            get
            {
                // Created once on first access and always executable.
                return _closeCommand ?? (_closeCommand = new RelayCommand(param => OnClose(), param => true));
            }
        }

        private void OnClose()
        {
            // Close raises the window's Closing event, which OptionsView cancels and turns into
            // hiding.
            View.Close();
        }

        private void LoadRecipeList()
        {
            _recipes.Clear();
            if (Directory.Exists(RecipeFolder))
            {
                var files = Directory.GetFiles(RecipeFolder);
                foreach (var filename in files)
                {
                    var lines = File.ReadAllLines(filename);
                    foreach (var line in lines)
                    {
                        // Only one line is examined at a time, so the key and its value must share
                        // a line.
                        if (line.Contains(SensorTypeKey))
                        {
                            var trimChars = new[] { ' ', ',' };
                            // For example, the line "sensor_type": 42, yields the value 42.
                            var value = line.Trim();
                            // The value is the text after the key, up to the next comma or brace,
                            // with spaces and commas trimmed, whether or not a space follows the
                            // colon; a key with no value gives an empty string, which fails to parse.
                            value = value.Substring(value.IndexOf(SensorTypeKey) + SensorTypeKey.Length).Split(',', '}')[0].Trim(trimChars);
                            // A later file of the same name without extension, or a later matching
                            // line, replaces the earlier value.
                            if (int.TryParse(value, out _))
                                _recipes[Path.GetFileNameWithoutExtension(filename)] = value;
                        }
                    }
                }
            }

            if (_recipes.Count == 0)
                return;

            // Built only when at least one recipe was found; each sensor type appears once,
            // however many recipes share it.
            SensorTypes = new ObservableCollection<string>(_recipes.Values.Distinct().ToList());
            OnPropertyChanged(nameof(SensorTypes));
        }

        private List<string> GetRecipes(string sensorType)
        {
            if ( _recipes.Count == 0 )
                return new List<string>();
            // Returns the file names whose stored value equals sensorType exactly, or an empty
            // list when none match.
            return _recipes.Where(recipe => recipe.Value == sensorType).Select(recipe => recipe.Key).ToList();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
