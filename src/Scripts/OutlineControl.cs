/*
 * Controls an outline on every material of this renderer. SetOutlineShader swaps the materials
 * between outline shaders and plain diffuse ones. SetOutlineOn and SetOutlineOff animate _Outline
 * thickness and _OutlineColor toward targets, over 0.4 seconds or at once. Those two calls do
 * nothing while the plain shaders are in use, so SetOutlineShader(true) must come first. OnEnable
 * records which outline shader the first material used and then switches to the plain shaders.
 */
using UnityEngine;
using System.Collections;

public class OutlineControl : MonoBehaviour {
	private float toThick;
	private Color toColor;
	public Color color_outlineOn;
	public Color color_outlineOff;
	private float duration;
	public float outlineThick = 0.001f;
	/// <summary>
	/// Starts true so that the SetOutlineShader(false) call in OnEnable actually swaps to the plain
	/// shaders.
	/// </summary>
	private bool outLineShaderIsOn = true;
	/// <summary>
	/// Chooses which outline shader to restore and which plain shader to fall back to: transparent
	/// cutout for the "Over" variant, plain diffuse otherwise.
	/// </summary>
	bool myOutlineIsOver;
	bool isOutlineOn = true;
	
	public void SetOutlineOn()
	{
		if (!outLineShaderIsOn) return;
		
		int len = renderer.materials.Length;
		// The loop runs once per material. Each pass stops the running coroutine and restarts it
		// with the same targets, so a single coroutine ends up driving every material.
		for(int i = 0; i < len; i++)
		{
			StopCoroutine("ChangeOutlineThick");
			toThick = outlineThick;
			toColor = color_outlineOn;
			duration = 0.4f;
			StartCoroutine("ChangeOutlineThick");
		}
	}
	public void SetOutlineOff(bool isInstant)
	{
		if (!outLineShaderIsOn) return;
		int len = renderer.materials.Length;
		for(int i = 0; i < len; i++)
		{
			StopCoroutine("ChangeOutlineThick");
			toThick = 0.0f;
			
			toColor = color_outlineOff;
			
			// A zero duration skips the lerp loop, so the targets are written on the next
			// coroutine step.
			if (isInstant) duration = 0.0f;
			else duration = 0.4f;
			
			StartCoroutine("ChangeOutlineThick");
		}
	}
	
	IEnumerator ChangeOutlineThick () {
		// Starting values are read from the first material only and then applied to all of them.
		float fromThick = renderer.materials[0].GetFloat("_Outline");
		Color fromColor = renderer.materials[0].GetColor("_OutlineColor");
		float t = 0.0f;
		while (t < duration) {
			float thick = Mathf.Lerp(fromThick, toThick, t/duration);
			Color color = Color.Lerp(fromColor, toColor, t/duration);
			for(int i = 0; i < renderer.materials.Length; i++)
			{
				renderer.materials[i].SetFloat("_Outline", thick);
				renderer.materials[i].SetColor("_OutlineColor", color);
			}
			yield return null;
			t += Time.deltaTime;
		}
		// Writes the exact targets, because the lerp loop stops before reaching t = duration.
		for(int i = 0; i < renderer.materials.Length; i++)
		{
			renderer.materials[i].SetFloat("_Outline", toThick);
			renderer.materials[i].SetColor("_OutlineColor", toColor);
		}
		
		// Zero thickness is recorded as the outline being off; any other value counts as on.
		if (toThick == 0.0f)isOutlineOn = false;
		else isOutlineOn = true;
	}
	
	void OnEnable()
	{
		// Compares the material's shader with the shader found by that name to detect the "Over"
		// variant.
		if (renderer.materials[0].shader == Shader.Find("Custom/OutLine_DiffuseOver_130710"))
		{
			myOutlineIsOver = true;
		}
		
		SetOutlineShader(false);
	}
	
	public void SetOutlineShader(bool onOff)
	{
		// Each branch checks the current state, so repeating a call with the same value does
		// nothing.
		if (!outLineShaderIsOn && onOff)
		{
			for(int i = 0; i < renderer.materials.Length; i++)
			{
				if (!myOutlineIsOver)
					renderer.materials[i].shader = Shader.Find("Custom/OutLine_Diffuse_130403");
				else renderer.materials[i].shader = Shader.Find("Custom/OutLine_DiffuseOver_130710");
			}
			outLineShaderIsOn = true;
		}
	
		if (outLineShaderIsOn && !onOff)
		{
			for(int i = 0; i < renderer.materials.Length; i++)
			{
				if (!myOutlineIsOver)
					renderer.materials[i].shader = Shader.Find("Diffuse");
				else
				{
					renderer.materials[i].shader = Shader.Find("Transparent/Cutout/Diffuse");
					// A cutoff of 0 keeps every pixel of the cutout shader visible.
					renderer.materials[i].SetFloat("_Cutoff", 0.0f);
				}
			}
			outLineShaderIsOn = false;
		}
	}
}
