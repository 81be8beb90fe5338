/*
 * Renders a flickering noise quad. Update rebuilds its mesh with shifted UVs and a new _RandomSeed
 * at refreshRate per second. Show and Hide fade the material's _Opacity over showDuration or
 * hideDuration. Setup runs lazily from Start, Show, Hide or Update, and init keeps the death
 * handler from being subscribed twice. A mech death cancels any fade and zeroes opacity.
 */
using UnityEngine;
using System.Collections;
using Bengine;
using static Bengine.MeshTools;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class NoiseScript : MechMonoBehaviour {
	public MeshFilter filter;
	public MeshRenderer _renderer;
	public float refreshRate = 20;
	public Vector2 tilling = new Vector2(1,1);
	public float showDuration = 1;
	public float hideDuration = 1;
	
	private bool init = false;
	private float lastRefresh;
	private Mesh noiseMesh;
	
	void Start()
	{
		if(init)
		{
			return;
		}
		filter = GetComponent<MeshFilter>();
		_renderer = GetComponent<MeshRenderer>();
		_renderer.material.SetFloat("_Opacity",0);
		
		mechController.OnDeathEvent += OnMechDeath;
		init = true;
	}
	
	void OnDestroy()
	{
		if(mechController != null)
		{
			mechController.OnDeathEvent -= OnMechDeath;
		}
	}
	
	public void OnMechDeath()
	{
		StopAllCoroutines();
		_renderer.material.SetFloat("_Opacity",0);
	}
	
	public void Show()
	{
		if(!init)
		{
			Start();
		}
		StopAllCoroutines();
		// Stopping first lets Show interrupt a running Hide, which would otherwise disable the
		// renderer and component when it finished.
		StartCoroutine("ShowCo");
	}
	
	public void Hide()
	{
		if(!init)
		{
			Start();
		}
		StopAllCoroutines();
		StartCoroutine("HideCo");
	}
	
	IEnumerator ShowCo()
	{
		// Re-enables Update, which HideCo switches off at its end.
		enabled = true;
		float currentTime = 0;
		_renderer.enabled = true;
		while(currentTime < showDuration)
		{
			_renderer.material.SetFloat("_Opacity",currentTime / showDuration);
			
			yield return null;
			
			currentTime += Time.deltaTime;
		}
	}
	
	IEnumerator HideCo()
	{
		float currentTime = 0;
		while(currentTime < hideDuration)
		{
			_renderer.material.SetFloat("_Opacity",1 - currentTime / hideDuration);
			
			yield return null;
			currentTime += Time.deltaTime;
		}
		_renderer.enabled = false;
		enabled = false;
	}
	
	void Update () {
		if(!init)
		{
			Start();
		}
		// With refreshRate 20, this fires after 0.05 seconds. The seed lies between 0 and 0.999999
		// in steps of 0.000001.
		if(lastRefresh + 1/refreshRate < Time.time)
		{
			float ran = Random.Range(0, 1000000) * 0.000001f;
			_renderer.material.SetFloat("_RandomSeed",ran);
			
			lastRefresh = Time.time;
			
			RefreshMesh(ran);
		}
	}
	
	private void RefreshMesh(float rand)
	{
		Rect area = new Rect(-25,-15,50,30);
		Rect uv = new Rect(rand * 100,rand * 50,tilling.x,tilling.y);
		// Each refresh makes a new 50 x 30 mesh with its UVs offset by the seed, so the texture
		// jumps around; the mesh it replaces is freed.
		Destroy(noiseMesh);
		filter.mesh = noiseMesh = MeshTools.CreateMesh(area,uv, "NoiseMesh" + Time.time);
	}
}
