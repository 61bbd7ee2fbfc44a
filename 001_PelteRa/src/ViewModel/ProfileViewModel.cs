/*
 * View model for one camera's profile pane. It keeps the latest profile for each of ten layers and
 * hands the whole list to its ProfileView on every arrival. It owns an options dialog whose recipe
 * and layer choice it saves to per-camera settings and announces through LoadRecipeEvent.
 * Initialize replays a saved choice, and each IsMaximized change is raised through MaximizeEvent
 * with the pane's Index.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using PelteRa.Model;
using PelteRa.View;

namespace PelteRa.ViewModel
{
    public class ProfileViewModel : INotifyPropertyChanged
    {
        public delegate void LoadRecipeHandler(string id, string recipe, int layer);

        public ProfileView View;
        public readonly int Index;
        private readonly List<ProfileInfo> _latestProfiles;
        private readonly OptionsViewModel _optionsViewModel;
        private readonly string _cameraId;
        private ICommand _optionsCommand;
        private bool _isMaximized;

        public event LoadRecipeHandler LoadRecipeEvent;
        public event MaximizeHandler MaximizeEvent;

        public ProfileViewModel(string id, int index, int sensorType)
        {
            _cameraId = id;
            Index = index;
            _latestProfiles = new List<ProfileInfo>();
            // Ten slots whose positions equal layer ids 0 to 9, matching the ten chart series in
            // ProfileView.
            for (var layer = 0; layer < 10; layer++)
            {
                _latestProfiles.Add(new ProfileInfo(layer,null));
            }

            View = new ProfileView { DataContext = this };
            _optionsViewModel = new OptionsViewModel(sensorType);
        }

        /// <summary>
        /// Empties every slot without calling View.SetProfile, so the view keeps its last list
        /// until the next profile arrives.
        /// </summary>
        public void Reset()
        {
            for (var layer = 0; layer < 10; layer++)
            {
                _latestProfiles[layer] = new ProfileInfo(layer, null);
            }
        }

        public void Initialize()
        {
            // A saved choice is replayed only for cameras that already have a settings entry.
            if (Settings.Instance.WindowSettings.ContainsKey(_cameraId))
            {
                var w = Settings.Instance.WindowSettings[_cameraId];
                _optionsViewModel.SelectedLayer = w.Layers;
                _optionsViewModel.SelectedRecipe = w.Recipe;
                LoadRecipeEvent?.Invoke(_cameraId, _optionsViewModel.SelectedRecipe, _optionsViewModel.SelectedLayer);
            }
            OnPropertyChanged(nameof(IsCanvasVisible));
        }

        public void OnCameraProfileReceived(Profile profile)
        {
            // Layer ids outside 0 to 9 are dropped, since they have no slot.
            if (profile.LayerId < 0 || profile.LayerId >= 10)
                return;

            _latestProfiles[profile.LayerId].Profile = profile;
            // The same list object is passed each time; the view copies the profiles into its own
            // list.
            View.SetProfile(_latestProfiles);
        }
        public bool IsMaximized { 
            get => _isMaximized;
            set
            {
                _isMaximized = value;
                OnPropertyChanged(nameof(IsMaximized));
                MaximizeEvent?.Invoke(Index, _isMaximized);
            }
        }

        /// <summary>
        /// True only when the selected recipe is an empty string; a null recipe makes the
        /// expression null, which compares as false.
        /// </summary>
        public bool IsCanvasVisible => _optionsViewModel?.SelectedRecipe?.Length == 0;

        public ICommand OptionsCommand
        {
            get
            {
                return _optionsCommand ?? (_optionsCommand = new RelayCommand(param => OnOptions(), param => true));
            }
        }

        private void OnOptions()
        {
            _optionsViewModel.View.ShowDialog();

            var recipe = _optionsViewModel.SelectedRecipe;
            // Without a selected recipe nothing is saved or raised; an empty string still passes.
            if (recipe == null)
                return;

            // Only an existing entry for this camera is updated and saved; cameras without one
            // still raise the event but keep nothing.
            if (Settings.Instance.WindowSettings.ContainsKey(_cameraId))
            {
                var w = Settings.Instance.WindowSettings[_cameraId];
                w.Layers = _optionsViewModel.SelectedLayer;
                w.Recipe = _optionsViewModel.SelectedRecipe;
                Settings.Instance.WindowSettings[_cameraId] = w;
                Settings.Instance.Save();
            }

            LoadRecipeEvent?.Invoke(_cameraId, recipe, _optionsViewModel.SelectedLayer);
            OnPropertyChanged(nameof(IsCanvasVisible));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public class ProfileInfo
        {
            public int Layer;
            public Profile Profile;

            public ProfileInfo(int layer, Profile profile)
            {
                Layer = layer;
                Profile = profile;
            }
        }
        public delegate void MaximizeHandler(int index, bool maximize);
    }
}
