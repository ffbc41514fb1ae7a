/*
 * Starts an asynchronous scene load on start with activation held back. Each frame it eases a
 * slider and a percentage label toward the load progress. It allows the scene to activate once a
 * time limit passes or loading is nearly complete.
 */
using UnityEngine;
using System.Collections;

public class LoadingProcessHandler : MonoBehaviour {
	
	[SerializeField]
	private ScriptableObject levelLoad;
	public string levelName {
		get { return levelLoad.name; }
	}

	public float timeLoad;
	
	[SerializeField]
	private UISlider progressLoad;
	[SerializeField]
	private UILabel progressLabel;
	[SerializeField]
	private float speed;
	
	private AsyncOperation async;
	private float velocity;
	private float elapsedTime;

	// Use this for initialization
	void Start () {
		elapsedTime =0;
		StartCoroutine("load");
	}
	
	// Update is called once per frame
	void Update () {
		if(async!=null){
			if(progressLoad!=null)
				progressLoad.sliderValue=Mathf.SmoothDamp(progressLoad.sliderValue, (async.progress+0.1f), ref velocity, speed);
			if(progressLabel!=null && progressLoad!=null)
				progressLabel.text=progressLoad.sliderValue.ToString("0.0%");

			elapsedTime+=Time.deltaTime;
			// With activation held back, Unity stops progress at 0.9, so adding 0.1 reaches 1 once
			// loading is done; for example, 0.9 + 0.1 = 1 triggers activation.
			if(elapsedTime>timeLoad || async.progress+0.1f>=1){
				ActivateScene();
			}
		}
	}
	
	IEnumerator load() {
		Debug.LogWarning ("ASYNC LOAD STARTED - DO NOT EXIT PLAY MODE UNTIL SCENE LOADS... UNITY WILL CRASH");
		async= Application.LoadLevelAsync (levelName);
		async.allowSceneActivation = false;
		yield return async;
	}
	
	public void ActivateScene(){
		async.allowSceneActivation=true;
	}
}
