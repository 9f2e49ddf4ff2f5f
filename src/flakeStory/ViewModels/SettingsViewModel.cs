/*
 * Exposes the current settings and the relationship types, both loaded once in the constructor,
 * and runs a staged update process from a single command. Between clicks it keeps which update was
 * found and which one is ready to apply. The first click checks for an update. A later click
 * downloads it if needed, then applies it and restarts. The button label is derived from the same
 * remembered state.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using flakeStory.Models;
using flakeStory.Services;
using Velopack;

namespace flakeStory.ViewModels
{
    public partial class SettingsViewModel : ObservableObject
    {
        private readonly SettingsService settingsService;

        [ObservableProperty]
        private Settings currentSettings;

        [ObservableProperty]
        private ObservableCollection<RelationshipType> relationshipTypes;

        private readonly RelationsService relationService;

        public SettingsViewModel(SettingsService settingsService, RelationsService relationsService)
        {
            this.settingsService = settingsService;

            currentSettings = this.settingsService.GetSetting();
            relationshipTypes = relationsService.GetRelationshipTypes();
            this.relationService = relationsService;
        }

        [RelayCommand]
        private void CreateNewRelationType()
        {
            // The new type is created through the service and added to the bound list so it
            // appears at once.
            RelationshipTypes.Add(relationService.CreateNewType());
        }

        /// <summary>
        /// Lazily created on the first update click and reused afterwards.
        /// </summary>
        private UpdateManager? updateManager;
        /// <summary>
        /// Found by a check but not yet downloaded.
        /// </summary>
        private UpdateInfo? availableUpdate;
        /// <summary>
        /// Downloaded and waiting to be applied.
        /// </summary>
        private VelopackAsset? preparedUpdate;

        [ObservableProperty]
        private string updateStatus = "";

        /// <summary>
        /// Not an observable property, so the update command raises its change notification by hand
        /// once an update is found.
        /// </summary>
        public string UpdateButtonText =>
            availableUpdate is null && preparedUpdate is null
                ? "Проверить обновления"
                : "Обновить";

        [RelayCommand]
        private async Task CheckUpdate()
        {
            try
            {
                updateManager ??= new UpdateManager("https://updates.example/flakestory/");
                // A copy that was not set up by the installer cannot update, so only a status
                // message is shown.
                if (!updateManager.IsInstalled)
                {
                    UpdateStatus = "Обновления доступны в установленной версии приложения.";
                    return;
                }

                if (availableUpdate is null && preparedUpdate is null)
                {
                    // An update that is already downloaded and pending a restart makes the network
                    // check unnecessary.
                    preparedUpdate = updateManager.UpdatePendingRestart;
                    UpdateStatus = "Проверка обновлений…";
                    if (preparedUpdate is null)
                        availableUpdate = await updateManager.CheckForUpdatesAsync();
                    if (availableUpdate is null && preparedUpdate is null)
                    {
                        UpdateStatus = "Установлена последняя версия.";
                        return;
                    }

                    // Shows the pending update's version if there is one, otherwise the version of
                    // the release that was found.
                    UpdateStatus = $"Доступна версия {preparedUpdate?.Version ?? availableUpdate!.TargetFullRelease.Version}. Нажмите «Обновить».";
                    OnPropertyChanged(nameof(UpdateButtonText));
                    return;
                }

                // Second click: download only if nothing is prepared, then record the release as
                // prepared.
                if (preparedUpdate is null)
                {
                    UpdateStatus = "Загрузка обновления…";
                    await updateManager.DownloadUpdatesAsync(availableUpdate!);
                    preparedUpdate = availableUpdate!.TargetFullRelease;
                }

                // Applies the prepared update and restarts the application.
                updateManager.ApplyUpdatesAndRestart(preparedUpdate);
            }
            catch (System.Exception ex)
            {
                // Any failure is reported in the status; the remembered fields are kept, so the
                // next click resumes from the same stage.
                UpdateStatus = $"Ошибка обновления: {ex.Message}";
            }
        }
    }
}
