/*
 * Immutable description of one background canvas: a label, a tint colour and either an Image or a
 * RawImage. The constructor used decides which image field is set; the other stays null, so
 * readers must check both.
 */
using UnityEngine;
using UnityEngine.UI;

// BGを表示するキャンバス情報
public class AdvBackgroundCanvasData
{
    private Image		            m_SourceImage = null;
    private RawImage                m_SourceRawImage = null;
	private string						m_Label;
	private Color						m_ImageColor;

	public AdvBackgroundCanvasData( Image image, string label, Color color )
	{
		this.m_SourceImage = image;
		this.m_Label = label;
		this.m_ImageColor = color;
	}

	public AdvBackgroundCanvasData( RawImage image, string label, Color color )
	{
        this.m_SourceRawImage = image;
		this.m_Label = label;
		this.m_ImageColor = color;
	}

	public Image SourceImage
	{
		get
		{
			return this.m_SourceImage;
		}
	}

	public RawImage SourceRawImage
	{
		get
		{
            return this.m_SourceRawImage;
		}
	}

	public string Label
	{
		get
		{
			return this.m_Label;
		}
	}

	public Color ImageColor
	{
		get
		{
            return this.m_ImageColor;
		}
	}
}
