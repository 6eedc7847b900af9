/*
 * Fades the alpha of the renderer's _Color in or out at fFadeSpeed per second. FadeIn and FadeOut
 * set the colour, the starting alpha and the direction, and Update then moves the alpha each
 * frame. With bAutostart_FadeIn it fades in from Start.
 */
using UnityEngine;

public class MaterialFade : MonoBehaviour
{
	private Color alphaChange;
	private float fAlphaVal;
	
	public bool bAutostart_FadeIn = false;
	
	private bool bFadeIn = true;
	public float fFadeSpeed = 5.0f;
	
	private string colProperty = "_Color";
	
	void Start()
	{
		if(bAutostart_FadeIn == true)
		{
			FadeIn(fFadeSpeed, renderer.material.color);
		} 
	}
	
	public void FadeIn(float fSpeed, Color sourceCol)
	{
		bFadeIn = true;
		fFadeSpeed = fSpeed;
		
		gameObject.renderer.enabled = true;
		
		alphaChange = new Color(sourceCol.r, sourceCol.g, sourceCol.b, 0.0f);
		
		renderer.material.SetColor(colProperty, alphaChange);
		fAlphaVal = 0.0f;
	}
	
	public void FadeOut(float fSpeed, Color sourceCol)
	{
		bFadeIn = false;
		fFadeSpeed = fSpeed;
		
		gameObject.renderer.enabled = true;
		
		alphaChange = new Color(sourceCol.r, sourceCol.g, sourceCol.b, 1.0f);
		
		renderer.material.SetColor(colProperty, alphaChange);
		fAlphaVal = 1.0f;
	}
	
    void Update()
	{
		if(bFadeIn == true)
		{
			if(fAlphaVal < 1.0f)
			{
				// The alpha can overshoot by one frame's step and stay there: 0.95 plus 5 × 0.02
				// gives 1.05.
				fAlphaVal += (fFadeSpeed * Time.deltaTime);
			}
			
			renderer.material.SetColor(colProperty, new Color(alphaChange.r, alphaChange.g, alphaChange.b, fAlphaVal));
		}
		else
		{
			if(fAlphaVal > 0.0f)
			{
				fAlphaVal -= (fFadeSpeed * Time.deltaTime);
			}
			
			renderer.material.SetColor(colProperty, new Color(alphaChange.r, alphaChange.g, alphaChange.b, fAlphaVal));
		}
    }
}
