/*
 * Drives the patrol builder screen. Start registers a server receive callback that only logs when
 * it fires. The first Update shows the start, save and back buttons and the tab bar. Pressing
 * start regenerates the patrol list from the grid, compiles it with the password and pushes the
 * compiled text. OnDestroy cancels the pending callback.
 */
using UnityEngine;
using SimpleJSON;
using Vuforia;
using ZalleRia;

public class PatrolBuilder_Scene : MonoBehaviour 
{
	[SerializeField] GameObject SavePanel;	
	public LongButton startButton;
	public LongButton saveButton;
	public GlobalButton backButton;
	public GameObject PatrolPanel;
	
	private PatrolData 			patrolData;
	private bool 				started 		= false;
	private PatrolCompiler 		pcomp;
	private PatrolTabBar		bar;
	/// <summary>
	/// Handle returned by ServerService.Receive. OnDestroy uses it to cancel the callback, then
	/// nulls it so the cancel runs at most once.
	/// </summary>
	private ServerService.Callback cb = null;
		     
	
    void Awake()
	{
		bar = GetComponentInChildren<PatrolTabBar>();		
	}
    void Start()
    {
		patrolData = GetComponent<PatrolData>();		
		waitforPatrol();
    }
	void OnDestroy()
	{
		if (cb != null)
		{
			ServerService.Cancel(cb);
			cb = null;
		}	
	}
	void Update()
	{
		// The flag makes the buttons show once, on the first frame, rather than every frame.
		if (!started)
		{
			started = true;		
			showButtons();
		}
	}
	public void OnStartThisPatrol()
	{
		if (patrolData != null)
		{
			PatrolPanel.SetActive(true);
			patrolData.GenerateData();
			
			patrolData.DebugList();
			
			// GenerateData must run first so that PatrolDataList and Password match the current
			// grid.
			pcomp = new PatrolCompiler(patrolData.Password, patrolData.PatrolDataList);
			
			PushService.Push(pcomp.Text);
		}
	}
	
	public void OnSaveThisPatrol()
	{
		SavePanel.SetActive(true);
	}

	private void waitforPatrol()
	{
		cb = ServerService.Receive(3002, string.Empty, (callback) => {
			Debug.Log("PATROL DONE!");
		});
	}
	private void showButtons()
	{
		startButton.show((r)=> 
		{
			OnStartThisPatrol();			
		});
		saveButton.show((r)=> 
		{			
			
		});
		backButton.show((r)=> 
		{			
			SceneService.LoadScene("sentryselect");
		});	
		bar.show();	
	}
	
}
