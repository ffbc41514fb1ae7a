/*
 * Keeps one loader that persists across scene changes, opens a loading frame and starts an
 * asynchronous scene load whose progress callers can poll.
 */
using UnityEngine;

public class LevelLoaderModule : MonoBehaviour {
	public static LevelLoaderModule Instance;

	public NGUIFrameInfo levelLoadFrame;

	private bool isLoading = false, doneLoading = false;
	public NGUIFrame frm;

	private bool allowLoading = false;

	private AsyncOperation load;

	public float Progress {
		get {
			if (load == null)
				return 0;
			return load.progress;
		}
	}

	void Awake() {
		if (Instance != null) {
			// A later copy destroys itself, so the first one stays the single instance.
			DestroyImmediate(gameObject);
		} else {
			Instance = this;
			
			DontDestroyOnLoad(gameObject);
		}
	}

	public void LoadLevel(int id) {
		NGUIFrame.CreateFrame(levelLoadFrame, this);
		load = Application.LoadLevelAsync(id);
	}

	public void LoadLevel(string lvlName) {
        NGUIFrame.CreateFrame(levelLoadFrame, this);
        load = Application.LoadLevelAsync(lvlName);
	}
}
