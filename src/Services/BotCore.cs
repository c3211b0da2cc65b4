/*
 * Runs the daily actions of the profile that ProfileService has selected. For each enabled action
 * it loads the template image, asks ImageProcessingService to find it on the screen, and clicks
 * the found point through InputService, logging to LogService. DailyActions keeps no list of its
 * own: it reads and writes the selected profile's list. A listener on ProfileService re-raises the
 * change when the selection moves. CancellationService is polled between actions.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using CommunityToolkit.Mvvm.ComponentModel;
using BRIDATEC.MVVM.Models;

namespace BRIDATEC.MVVM.Services;

public class BotCore : ObservableObject
{
    private readonly ProfileService _profileService;
    private readonly LogService _logService;
    private readonly CancellationService _cancellationService;
    private readonly ImageProcessingService _imageProcessingService;
    private readonly InputService _inputService;

    public BotCore(ProfileService profileService, LogService logService, CancellationService cancellationService,
        ImageProcessingService imageProcessingService, InputService inputService)
    {
        _profileService = profileService;
        _logService = logService;
        _cancellationService = cancellationService;
        _imageProcessingService = imageProcessingService;
        _inputService = inputService;
        // Without this relay, views bound to DailyActions would keep showing the previous
        // profile's list after a switch.
        _profileService.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(ProfileService.SelectedProfile))
                OnPropertyChanged(nameof(DailyActions));
        };
    }

    /// <summary>
    /// The selected profile's daily actions, in priority order.
    /// </summary>
    public ObservableCollection<BotAction> DailyActions
    {
        get => _profileService.SelectedProfile.DailyActions;
        set
        {
            // Replaces the list inside the selected profile, so ProfileService.Save writes the new
            // list with it.
            _profileService.SelectedProfile.DailyActions = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Performs the enabled daily actions in list order until CancellationService asks to stop.
    /// </summary>
    public void Run()
    {
        // ToList takes a snapshot, so editing or reordering the collection during a run does not
        // break the foreach. The list's order, not Priority, decides what runs first.
        foreach (var action in DailyActions.Where(a => a.IsEnabled).ToList())
        {
            // Checked only between actions. NeedToStop stays true until CancellationService.New,
            // so after Cancel any later Run returns at once.
            if (_cancellationService.NeedToStop)
                return;

            _logService.Log = action.Name;
            _imageProcessingService.HPPercent();
            // Path.Combine returns TemplateFile unchanged when it is absolute, as in the tests.
            // The bitmap is disposed at the end of each iteration.
            using var template = new Bitmap(Path.Combine(AppContext.BaseDirectory, action.TemplateFile));
            if (_imageProcessingService.SimpleImageSearch(template, waitMS: 1000))
                _inputService.Click(_imageProcessingService.FoundCoords);
            else
                _logService.Log = $"{action.Name}: not found";
        }
    }
}
