/*
 * Serializable per-index color stored as four bytes, which converts to Color32 and can be blended
 * over another color.
 */
using UnityEngine;
using System.Runtime.Serialization;

[DataContract]
public class ImageColorDiffData{
	
	[DataMember]
	public int index = 0;
	[DataMember]
	public byte a = 0;
	[DataMember]
	public byte r = 0;
	[DataMember]
	public byte g = 0;
	[DataMember]
	public byte b = 0;

	public ImageColorDiffData(){
		index = 0;
		a = 0;
		r = 0;
		g = 0;
		b = 0;
	}
	public ImageColorDiffData(int n,Color32 c){
		index = n;
		a = c.a;
		r = c.r;
		g = c.g;
		b = c.b;
	}

	public Color32 ToColor32(){
		return new Color32(r,g,b,a);
	}

	/// <summary>
	/// Gives the same color with alpha forced to 255.
	/// </summary>
	public Color32 ToColor32A(){
		return new Color32(r,g,b,255);
	}


	public Color32 Lerp(Color32 co){
		// Blends from co toward this color by a/255 and keeps co's alpha; with a = 128, t is about
		// 0.502, so the result lies about halfway between the two.
		Color32 c = Color32.Lerp (co, ToColor32 (), alpha);
		c.a = co.a;
		return c;
	}

	[IgnoreDataMember]
	public float alpha{
		get{return ((float)this.a / 255);}
	}
}
