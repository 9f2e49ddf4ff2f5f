/*
 * Keeps every scene of one book in memory and shows only those whose type matches the selected
 * scene type. Each create, delete and property edit is written at once through a new short-lived
 * context. Scenes are loaded without tracking, so later writes attach them again with Update or
 * Remove. Every rebuild of the shown list unsubscribes and then resubscribes every scene, which
 * leaves one change handler per scene.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using flakeStory.Models;
using Microsoft.EntityFrameworkCore;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace flakeStory.ViewModels;
public partial class ScenesViewModel : ObservableObject
{
	/// <summary>
	/// The full set for the book; DisplayedScenes is rebuilt from it as a filtered copy.
	/// </summary>
	private ObservableCollection<Scene> scenes = new();
	[ObservableProperty]
	private ObservableCollection<SceneType> sceneTypesList = new();
	[ObservableProperty]
	private ObservableCollection<Scene> displayedScenes = new();
	[ObservableProperty]
	private Scene currentScene;

	private readonly Book book;
	private readonly IDbContextFactory<FlakeContext> dbContextFactory;

	private SceneType selectedSceneType;
	public SceneType SelectedSceneType
	{
		get { return selectedSceneType; }
		set
		{
			selectedSceneType = value; OnPropertyChanged(nameof(SelectedSceneType));
			UpdateList();
		}
	}


	public ScenesViewModel(Book book, IDbContextFactory<FlakeContext> dbContextFactory)
	{
		this.book = book;
		this.dbContextFactory = dbContextFactory;

		SceneTypesList.Add(new SceneType { SceneTypeName = "Завязка", SceneTypes = SceneTypes.Commencement });
		SceneTypesList.Add(new SceneType { SceneTypeName = "Развитие", SceneTypes = SceneTypes.Plot });
		SceneTypesList.Add(new SceneType { SceneTypeName = "Развязка", SceneTypes = SceneTypes.Denouement });

		using (FlakeContext c = dbContextFactory.CreateDbContext())
		{
			scenes = new ObservableCollection<Scene>(c.Scenes.AsNoTracking().Where(i => i.BookId == book.Id).ToList());
			// Runs after scenes is loaded, so the first filter (Commencement) has data and
			// subscribes every scene.
			SelectedSceneType = SceneTypesList.First();
		}
	}


	[RelayCommand]
	private void AddScene()
	{
		// The new scene takes the current filter's type, so it appears in the shown list.
		CreateNewScene(SelectedSceneType.SceneTypes);
	}

	[RelayCommand]
	private void RemoveScene()
	{
		if (CurrentScene == null)
		{
			return;
		}

		CurrentScene.PropertyChanged -= SceneIsChanged;
		scenes.Remove(CurrentScene);


		using (FlakeContext c = dbContextFactory.CreateDbContext())
		{
			// The scene came from an untracked query, so Remove attaches it to this fresh context
			// and deletes it by key.
			c.Scenes.Remove(CurrentScene);
			c.SaveChanges();
			CurrentScene = null;
			UpdateList();
		}
	}

	private void CreateNewScene(SceneTypes type)
	{
		Scene s = new Scene
		{
			SceneType = type,
			BookId = book.Id
		};

		using (FlakeContext c = dbContextFactory.CreateDbContext())
		{
			c.Scenes.Add(s);
			c.SaveChanges();

			// Subscribed after the insert is saved, so edits are sent as updates to an existing
			// row.
			s.PropertyChanged += SceneIsChanged;

			scenes.Add(s);

			UpdateList();

			// Selected only after UpdateList, so the new scene is already in DisplayedScenes.
			CurrentScene = s;
		}
	}

	private void SceneIsChanged(object sender, PropertyChangedEventArgs e)
	{
		Scene? s = sender as Scene;
		if (s is null)
		{
			return;
		}

		using (FlakeContext c = dbContextFactory.CreateDbContext())
		{
			// Update marks every property as modified, so the whole row is written on each edit.
			c.Scenes.Update(s);
			c.SaveChanges();
		}
	}

	void UpdateList()
	{
		// Removing every handler before resubscribing keeps one handler per scene. A scene
		// subscribed in CreateNewScene would otherwise get a second one here and be saved twice
		// per edit.
		foreach(var s in scenes)
		{
			s.PropertyChanged -= SceneIsChanged;
		}


		DisplayedScenes = new ObservableCollection<Scene>(scenes.Where(s => s.SceneType == SelectedSceneType.SceneTypes).ToList());
		SubscribeToChanges(scenes);
	}

	void SubscribeToChanges(ObservableCollection<Scene> scenes)
	{
		foreach(var s in scenes)
		{
			s.PropertyChanged += SceneIsChanged;
		}
	}
}
