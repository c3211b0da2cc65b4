/*
 * Exposes the injected game, profile, cancellation and input services to bindings as observable
 * properties, and offers add and delete profile commands that forward to the profile service.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using BRIDATEC.Core;
using BRIDATEC.MVVM.Services;

namespace BRIDATEC.MVVM.ViewModels;

public partial class MainSettingsViewModel : ViewModel
{
	[ObservableProperty]
	private GameService gameService;

	[ObservableProperty]
	private CancellationService cancellationService;

	[ObservableProperty]
	private ProfileService profileService;

	[ObservableProperty]
	private InputService inputService;

	public MainSettingsViewModel(GameService gameService, ProfileService profileService, CancellationService cancellationService, InputService inputService)
	{
		// Assigning the backing fields instead of the generated properties raises no
		// PropertyChanged events during construction.
		this.gameService = gameService;
		this.profileService = profileService;
		this.cancellationService = cancellationService;
		this.inputService = inputService;
	}

	/// <summary>
	/// The toolkit generates an AddProfileCommand from this method for views to bind.
	/// </summary>
	[RelayCommand]
	public void AddProfile()
	{
		ProfileService.AddProfile();
	}

	[RelayCommand]
	public void DeleteProfile()
	{
		ProfileService.DeleteProfile();
	}
}
