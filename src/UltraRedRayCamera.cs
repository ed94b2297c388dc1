using UnityEngine;

public class UltraRedRayCamera : MonoBehaviour 
{
	public Material mat;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	/// <summary>
	/// The whole camera image is drawn through mat's shader before display.
	/// </summary>
	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		Graphics.Blit(source, destination, mat);
	}
}
