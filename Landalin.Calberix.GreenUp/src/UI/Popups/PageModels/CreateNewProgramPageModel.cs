/*
 * Backs a popup that creates or edits a BornePlanning schedule, which holds start and end hours,
 * quarter-hours, weekdays and a charge setting. Init takes the given schedule, or the default
 * built by CurrentPlanning when none is given, and copies its repeat flag, charge mode, start days
 * and current level into the page's own state. The pickers write hours and quarters straight into
 * the schedule. Weekday flags and the level are kept apart, in the dictionary and CurrentLevel.
 * ViewIsAppearing fills the picker sources that the displayed quarter labels depend on. SetResult
 * writes the chosen days and the current value for the level back into the same schedule and
 * assigns it to Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Domain.Enums;
using Landalin.Calberix.GreenUp.Helpers.SafeFormsCommand;
using Landalin.Calberix.GreenUp.Services.Contracts;
using Landalin.Calberix.GreenUp.UI.Resources.Locations;
using Landalin.Calberix.GreenUp.UI.Screens.PageModels;
using Rg.Plugins.Popup.Services;

namespace Landalin.Calberix.GreenUp.UI.Popups.PageModels
{
    public class CreateNewProgramPageModel : PickerPageModelBase<BornePlanning>
    {
        private readonly IUIService _uiService;
        private readonly IStationService _stationService;
        /// <summary>
        /// One flag per weekday, all false at first. Init sets the schedule's start days to true,
        /// AddDeleteDayPlanningCommand toggles them, and SetResult turns the true entries back into
        /// JoursDebut.
        /// </summary>
        private Dictionary<JoursSemaine, bool> _weekDayDictionary = new Dictionary<JoursSemaine, bool>()
        {
            { JoursSemaine.Lundi, false },
            { JoursSemaine.Mardi, false },
            { JoursSemaine.Mercredi, false },
            { JoursSemaine.Jeudi, false },
            { JoursSemaine.Vendredi, false },
            { JoursSemaine.Samedi, false },
            { JoursSemaine.Dimanche, false },
        };

        public CreateNewProgramPageModel(IUIService uiService, IStationService stationService)
        {
            _uiService = uiService;
            _stationService = stationService;
        }

        /// <summary>
        /// Exposes the same instance that is changed in place, so bindings only see changes through
        /// an explicit notification, as in AddDeleteDayPlanningCommand.
        /// </summary>
        public Dictionary<JoursSemaine, bool> WeekDayDictionary => _weekDayDictionary;

        private BornePlanning _currentPlanning;

        public BornePlanning CurrentPlanning
        {
            // The default is created on the first read and then kept, so later reads and edits all
            // act on that one instance.
            get
            {
                if (_currentPlanning == null)
                {
                    // Default when no schedule is set: start at the next full hour, end one hour
                    // later, full charge. At 14:37 this gives 15:00 to 16:00, at 23:10 0:00 to 1:00.
                    _currentPlanning = new BornePlanning()
                    {
                        HeureDebut = (byte)((DateTime.Now.Hour + 1) % 24),
                        HeureFin = (byte)((DateTime.Now.Hour + 2) % 24),
                        QuartHeureDebut = 0,
                        QuartHeureFin = 0,
                        FullCharge = true
                    };
                }
                return _currentPlanning;
            }
            private set
            {
                // Assigning the instance already held returns early with no notifications. This
                // happens in Init, where CleanPlanning hands back the same object.
                if (Equals(_currentPlanning, value))
                {
                    return;
                }
                _currentPlanning = value;
                // Every display and validation property reads from the schedule, so all of them
                // are refreshed when it is replaced.
                RaisePropertyChanged(nameof(StartTimeDisplayed));
                RaisePropertyChanged(nameof(StartTime));
                RaisePropertyChanged(nameof(StartHour));
                RaisePropertyChanged(nameof(EndTimeDisplayed));
                RaisePropertyChanged(nameof(EndTime));
                RaisePropertyChanged(nameof(EndHour));
                RaisePropertyChanged(nameof(IsValidateBtnEnabled));
                RaisePropertyChanged();
            }
        }
        
        private List<CourantChargeString> _courantChargeStringList;
        public List<CourantChargeString> CourantChargeListToString
        {
            get { return _courantChargeStringList; }
            set
            {
                if (Equals(CourantChargeListToString, value))
                {
                    return;
                }
                _courantChargeStringList = value;
                RaisePropertyChanged();
            }
        }

        private bool _isBusy = false;
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                if (_isBusy == value)
                {
                    return;
                }

                _isBusy = value;
                RaisePropertyChanged();
            }
        }

        private bool _isInEditMode;
        public bool IsInEditMode
        {
            get { return _isInEditMode; }
            set
            {
                if (_isInEditMode == value)
                {
                    return;
                }

                _isInEditMode = value;
                RaisePropertyChanged();
            }
        }

        private bool _isStartExtended;
        public bool IsStartExtended
        {
            get { return _isStartExtended; }
            set
            {
                if (_isStartExtended == value)
                {
                    return;
                }

                _isStartExtended = value;
                // The command property is announced again together with the flag; it builds a new
                // SafeCommand on each read.
                RaisePropertyChanged(nameof(ExtendStartPickerCommand));
                RaisePropertyChanged();
            }
        }

        private bool _isEndExtended;
        public bool IsEndExtended
        {
            get { return _isEndExtended; }
            set
            {
                if (_isEndExtended == value)
                {
                    return;
                }

                _isEndExtended = value;
                RaisePropertyChanged(nameof(ExtendEndPickerCommand));
                RaisePropertyChanged();
            }
        }

        private string[] _listItemCharge;
        public string[] ItemsChargeMode
        {
            get { return _listItemCharge; }
            private set
            {
                if (Equals(_listItemCharge, value))
                {
                    return;
                }

                _listItemCharge = value;
                RaisePropertyChanged();
            }
        }

        private string[] _listTimeItems;
        public string[] ItemsTime
        {
            get { return _listTimeItems; }
            private set
            {
                if (Equals(_listTimeItems, value))
                {
                    return;
                }
                _listTimeItems = value;
                // Quarter labels are looked up in this array, so the displayed start and end times
                // are refreshed once it is set; before that they are null.
                RaisePropertyChanged(nameof(StartTimeDisplayed));
                RaisePropertyChanged(nameof(EndTimeDisplayed));
                RaisePropertyChanged();
            }
        }

        private string[] _listHourItems;
        public string[] ItemsHour
        {
            get { return _listHourItems; }
            private set
            {
                if (Equals(_listHourItems, value))
                {
                    return;
                }
                _listHourItems = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Maps the stored quarter index to its label. QuartHeureDebut 2 with ItemsTime
        /// {"00","15","30","45"} gives "30".
        /// </summary>
        public string StartTimeDisplayed => ItemsTime?[CurrentPlanning.QuartHeureDebut].ToString();
        public string StartTime
        {
            get
            {
                // Exposes the quarter index (0 to 3) as text for the picker, not the minute label.
                return (CurrentPlanning?.QuartHeureDebut ?? 0).ToString();
            }
            set
            {
                if (string.Equals(StartTime, value, StringComparison.Ordinal))
                {
                    return;
                }

                byte result;
                // Text that is not a byte leaves the schedule unchanged, but the change is still
                // raised, so the control reads back the stored value.
                if (byte.TryParse(value, out result))
                {
                    CurrentPlanning.QuartHeureDebut = result;
                }
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(StartTimeDisplayed));
            }
        }
        public string StartHour
        {
            get
            {
                // Two-digit text that matches the ItemsHour entries: hour 7 gives "07".
                return (CurrentPlanning?.HeureDebut ?? (DateTime.Now.Hour + 1)).ToString("D2");
            }
            set
            {
                if (string.Equals(StartHour, value, StringComparison.Ordinal))
                {
                    return;
                }

                byte result;
                if (byte.TryParse(value, out result))
                {
                    // The comparison above is against the two-digit form, so "9" is not equal to
                    // "09", yet it still parses to HeureDebut 9.
                    CurrentPlanning.HeureDebut = result;
                }
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Same lookup as StartTimeDisplayed, using QuartHeureFin.
        /// </summary>
        public string EndTimeDisplayed => ItemsTime?[CurrentPlanning.QuartHeureFin].ToString();
        public string EndTime
        {
            get
            {
                return (CurrentPlanning?.QuartHeureFin ?? 0).ToString();
            }
            set
            {
                if (string.Equals(EndTime, value, StringComparison.Ordinal))
                {
                    return;
                }

                byte result;
                // As with StartTime, unparsable text keeps the old quarter but still raises the
                // change.
                if (byte.TryParse(value, out result))
                {
                    CurrentPlanning.QuartHeureFin = result;
                }
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(EndTimeDisplayed));
            }
        }
        public string EndHour
        {
            get
            {
                return (CurrentPlanning?.HeureFin ?? (DateTime.Now.Hour + 2)).ToString("D2");
            }
            set
            {
                if (string.Equals(EndHour, value, StringComparison.Ordinal))
                {
                    return;
                }

                byte result;
                if (byte.TryParse(value, out result))
                {
                    CurrentPlanning.HeureFin = result;
                }
                RaisePropertyChanged();
            }
        }

        private bool _isRepeat;
        public bool IsRepeat
        {
            get { return _isRepeat; }
            set
            {
                if (_isRepeat == value)
                {
                    return;
                }

                _isRepeat = value;
                RaisePropertyChanged(nameof(IsValidateBtnEnabled));
                RaisePropertyChanged();
            }
        }

        private int _itemSelected;
        public int ItemSelected
        {
            get { return _itemSelected; }
            set
            {
                if (_itemSelected == value)
                {
                    return;
                }

                _itemSelected = value;
                // Index 1 of ItemsChargeMode is the full-charge entry and index 0 the end-at
                // entry. The choice goes straight into the schedule.
                CurrentPlanning.FullCharge = value == 1;
                RaisePropertyChanged(nameof(IsValidateBtnEnabled));
                RaisePropertyChanged();
            }
        }

        public bool IsValidateBtnEnabled
        {
            get
            {
                // Disabled only when charging by level with repeat on and no day chosen. Every other
                // combination is accepted.
                return CurrentPlanning.FullCharge || !CurrentPlanning.FullCharge && !IsRepeat ||
                       !CurrentPlanning.FullCharge && IsRepeat &&
                       _weekDayDictionary.ContainsValue(true);
            }
        }
        
        /// <summary>
        /// Highest slider position, one less than the number of available current values.
        /// </summary>
        private int _maximumLevel;
        public int MaximumLevel
        {
            get { return _maximumLevel; }
            set
            {
                if (_maximumLevel == value)
                {
                    return;
                }

                _maximumLevel = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Slider position, an index into ListeIntensites rather than a current value.
        /// </summary>
        private int _currentLevel;
        public int CurrentLevel
        {
            get { return _currentLevel; }
            set
            {
                if (_currentLevel == value)
                {
                    return;
                }

                _currentLevel = value;
                RaisePropertyChanged();
            }
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            var planning = initData as BornePlanning;

            // Edit mode is decided from the argument: null, or anything that is not a
            // BornePlanning, means a new schedule.
            IsInEditMode = planning != null;
            // Assigning null keeps the field null, so the next read of CurrentPlanning builds the
            // default schedule.
            CurrentPlanning = planning;

            // CleanPlanning returns the same instance, so the setter skips its notifications here.
            CurrentPlanning = CleanPlanning(CurrentPlanning);
            
            if (CurrentPlanning.IsRepeated)
            {
                IsRepeat = true; //Switch repeat programmation
            }

            // ItemSelected starts at 0 (end-at), so only a full-charge schedule needs to move the
            // picker.
            if (CurrentPlanning.FullCharge)
            {
                ItemSelected = 1;
            }

            // JoursDebut is non-null after CleanPlanning, so a schedule with no days loops zero
            // times.
            foreach (var day in CurrentPlanning.JoursDebut)
            {
                _weekDayDictionary[day] = true;
            }

            _courantChargeStringList = new List<CourantChargeString>();
            foreach (var charge in CurrentPlanning.ListeIntensites)
            {
                _courantChargeStringList.Add(new CourantChargeString(charge));
            }

            // For example, four current values give slider positions 0 to 3.
            MaximumLevel = CurrentPlanning.ListeIntensites.Count - 1;

            // An Intensite of 0 counts as not set and puts the slider at its first position.
            // Otherwise the position is where the stored value sits in the list: {6, 10, 16} with
            // Intensite 10 gives 1.
            if (CurrentPlanning.Intensite != 0)
            {
                CurrentLevel = CurrentPlanning.ListeIntensites.FindIndex(d => d == CurrentPlanning.Intensite);
            }
            else
            {
                CurrentLevel = 0;
            }
        }

        /// <summary>
        /// Removes repeated days in place and returns the same instance. The null days of a
        /// schedule that does not repeat become an empty array.
        /// </summary>
        private BornePlanning CleanPlanning(BornePlanning planning)
        {
            planning.JoursDebut = (planning.JoursDebut ?? new JoursSemaine[0]).Distinct().ToArray();
            return planning;
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            // The picker sources are rebuilt as new arrays each time the view appears, so each
            // setter raises its change. ItemsHour becomes "00" to "23".
            ItemsChargeMode = new string[] { GreenUpLoc.PlanningPopup_EndAt, GreenUpLoc.PlanningPopup_FullCharge };
            ItemsTime = new string[] { "00", "15", "30", "45" };
            ItemsHour = Enumerable.Range(0, 24).Select(i => i.ToString("D2")).ToArray();
            base.ViewIsAppearing(sender, e);
        }

        public ICommand GoBackCommand => new SafeCommand().Async(async () => {
            _uiService.PushPopup<ListProgramPageModel>();
            await PopupNavigation.PopAsync();
        });

        public ICommand CloseButtonClicked => new SafeCommand(() =>
        {
            CancelCommand.Execute(null);
            
        });


        public ICommand ExtendStartPickerCommand => new SafeCommand(() => IsStartExtended = !IsStartExtended);
        public ICommand ExtendEndPickerCommand => new SafeCommand(() => IsEndExtended = !IsEndExtended);

        /// <summary>
        /// The command parameter is cast to JoursSemaine, and that day's flag is flipped in the
        /// shared dictionary.
        /// </summary>
        public ICommand AddDeleteDayPlanningCommand => new SafeCommand((day) =>
        {
            var weekDay = (JoursSemaine) day;
            _weekDayDictionary[weekDay] = !_weekDayDictionary[weekDay];
            // The dictionary changed in place, so WeekDayDictionary is announced by hand.
            // Validation is rechecked because it depends on whether any day is set.
            RaisePropertyChanged(nameof(WeekDayDictionary));
            RaisePropertyChanged(nameof(IsValidateBtnEnabled));
        });

        public ICommand ReturnCommand => new SafeCommand(() =>
        {
            CancelCommand.Execute(null);
        });
        
        public ICommand ValidProgramCommand => new SafeCommand(() =>
        {
            // Validation goes through the base class's PickCommand.
            PickCommand.Execute(null);
        });


        protected override void SetResult()
        {
            // A schedule without repeat stores null days, which CleanPlanning turns back into an
            // empty array if the schedule is edited again.
            if (IsRepeat == false)
            {
                CurrentPlanning.JoursDebut = null;
            }
            else
            {
                // Only flagged days are kept: with Lundi and Jeudi set, JoursDebut becomes a
                // two-element array.
                var selectedDays = new List<JoursSemaine>(_weekDayDictionary.Count);
                foreach (var dayFlag in _weekDayDictionary)
                {
                    if (dayFlag.Value)
                    {
                        selectedDays.Add(dayFlag.Key);
                    }
                }

                CurrentPlanning.JoursDebut = selectedDays.ToArray();
            }

            // Turns the slider position back into a current value: level 2 of {6, 10, 16} stores
            // 16.
            CurrentPlanning.Intensite = CurrentPlanning.ListeIntensites[CurrentLevel];

            // This is the same object that was passed to Init, so in edit mode the caller's
            // schedule has already been changed in place.
            this.Result = CurrentPlanning;
        }
    }
}
