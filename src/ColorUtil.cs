/*
 * Static helpers that build new Unity colors: set the alpha of a button's Image (and of a Text on
 * the same object, if it has one) or of a renderer's material, move a color toward black or white
 * by a factor, and turn 0–255 channel values into Unity's 0–1 floats. Color is a struct, so each
 * change is made by assigning a whole new Color.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorUtil{
	public ColorUtil(){
		
	}

	//BUTTON COLOR FUNCTIONS

	public static void setButtonAlpha(Button button, float alpha){
		Color bgColor = button.GetComponent<Image>().color;
		button.GetComponent<Image>().color = new Color(bgColor.r, bgColor.g, bgColor.b, alpha);
		
		if(button.GetComponent<Text>() != null){
			Color originalColor = button.GetComponent<Text>().color;
			button.GetComponent<Text>().color = new Color(originalColor.r, originalColor.g, originalColor.b, alpha);
		}
	}

	//OBJECT COLOR FUNCTIONS

	public static void setRendererAlpha(GameObject gameObject, float alpha){
		if(gameObject.GetComponent<Renderer>() != null){
			Color originalColor = gameObject.GetComponent<Renderer>().material.color;
			gameObject.GetComponent<Renderer>().material.color = new Color(originalColor.r, originalColor.g, originalColor.b, alpha);
		}
	}

	public static Color ChangeColorBrightness(Color color, float correctionFactor)
    {
		float red = color.r;
		float green = color.g;
		float blue = color.b;

		// A negative factor darkens by scaling: -0.25 becomes 0.75, so a red of 0.8 drops to 0.6.
		if (correctionFactor < 0)
		{
			correctionFactor = 1 + correctionFactor;
			red *= correctionFactor;
			green *= correctionFactor;
			blue *= correctionFactor;
		}
		else
		{
			// A positive factor moves each channel that fraction of the way to 1: with 0.5, a
			// channel of 0.4 becomes 0.7.
			red = (1 - red) * correctionFactor + red;
			green = (1 - green) * correctionFactor + green;
			blue = (1 - blue) * correctionFactor + blue;
		}

		return new Color(red, green, blue, color.a);
	}

	//EXTRA

	public static Color FromArgb(float alpha, int red, int green, int blue)
    {
        // Alpha is divided by 255 as well, so it is read on the same 0–255 scale as the channels.
        float a = (float)(alpha / 255.0);
        float r = (float)(red / 255.0);
        float g = (float)(green / 255.0);
        float b = (float)(blue / 255.0);
		return new Color(r, g, b, a);
	}
}
