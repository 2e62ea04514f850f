/*
 * Hides a platform's renderers and canvases while the player sphere is more than 75 units away,
 * and shows them again when it comes closer. init must run first, because Update checks distance
 * only once the manager has been found. Repeat calls to init show the cached parts again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class GameRowPlatform : MonoBehaviour
{
	[Tooltip("Set to flip platform every 2 laps.")]
	public bool flipPlatform;
	public List<int> powerList;
	private LevelManager manager;
	private Transform playerTransform;
	private bool isVisible = false;
	private bool inited = false;
	List<Renderer> allRenderers;
	Canvas[] texts;
	
	public void setup()
	{

	}

	public void init()
	{
		powerList = new List<int>();
		manager = FindObjectOfType<LevelManager>();
		playerTransform = manager.sphere.transform;

		// Only renderers enabled on the first init are cached, so any that are disabled at that
		// moment are never switched on here.
		if(!inited)
		{
			Renderer[] childRenderers = GetComponentsInChildren<Renderer>();
			allRenderers = new List<Renderer>();
			texts = GetComponentsInChildren<Canvas>();

			foreach(Renderer renderer in childRenderers)
			{
				if(renderer.enabled)
				{
					allRenderers.Add(renderer);
				}
			}
			
			disableShadows();
			inited = true;
		}
		else
		{
			foreach(Renderer renderer in allRenderers)
			{
				if(renderer != null)
					renderer.enabled = true;
			}
			
			foreach(Canvas can in texts)
			{
				if(can != null)
					can.enabled = true;
			}
		}

		// Marking the platform visible before checking lets a distant platform be hidden at once.
		isVisible = true;
		checkDistance();
	}
	
	
	public void disableShadows()
	{
		// A platform that holds a death row keeps its shadows.
		if(GetComponentInChildren<PlatformDeathRow>())
		{
			return;
		}
		
		foreach(Renderer renderer in allRenderers)
		{
			renderer.shadowCastingMode = ShadowCastingMode.Off;
		}
	}

	void checkDistance()
	{
		// At exactly 75 units neither branch runs, so the current state is kept.
		if(Vector3.Distance(this.transform.position, playerTransform.position) < 75 && !isVisible)
		{
			foreach(Renderer renderer in allRenderers)
			{
				if(renderer == null)
				{
					// A destroyed part is skipped.
					continue;
				}
				
				renderer.enabled = true;
			}
			
			foreach(Canvas can in texts)
			{
				if(can == null)
				{
					continue;
				}
				
				can.enabled = true;
			}
			
			isVisible = true;
		}
		else if(Vector3.Distance(this.transform.position, playerTransform.position) > 75 && isVisible)
		{
			foreach(Renderer renderer in allRenderers)
			{
				if(renderer == null)
				{
					continue;
				}
				
				renderer.enabled = false;
			}
			
			foreach(Canvas can in texts)
			{
				if(can == null)
				{
					continue;
				}
				
				can.enabled = false;
			}
			
			isVisible = false;
		}
	}
	
	void Start()
	{
	}

	void Update()
	{
		if(manager != null)
		{
			checkDistance();
		}
	}
}
