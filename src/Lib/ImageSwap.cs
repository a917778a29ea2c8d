/*
 * Toggles an Image's sprite between its original sprite and m_SwapImage, and SwapFlag records
 * which one is shown. The Image and its base sprite are captured lazily on the first Swap or
 * SetSwapCondition call, so whatever sprite the Image holds at that moment becomes the base.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lib{
	public class ImageSwap : MonoBehaviour{
		[SerializeField] private Sprite m_SwapImage;
		private bool m_SwapFlag = false;
		private Image m_TargetImage;
		private Sprite m_BaseImage;
	
		public bool SwapFlag{get{return m_SwapFlag;}}
		public void SetSwapImage(Sprite sprite){
			m_SwapImage = sprite;
		}
	
		public void Swap(){
			SetTargetImage();
	
			if(m_SwapFlag){
				m_TargetImage.sprite = m_BaseImage;
			}else{
				m_TargetImage.sprite = m_SwapImage;
			}
			m_SwapFlag = !m_SwapFlag;
		}
	
		public void SetSwapCondition(bool flag){
			SetTargetImage();
	
			m_SwapFlag = flag;
			if(flag){
				m_TargetImage.sprite = m_SwapImage;
			}else{
				m_TargetImage.sprite = m_BaseImage;
			}
		}
	
		private void SetTargetImage(){
			if(m_TargetImage==null){
				m_TargetImage = GetComponent<Image>();
				if(m_TargetImage == null){
					Debug.LogError("Image コンポーネントがありません");
					return;
				}
				m_BaseImage = m_TargetImage.sprite;
			}
		}
	}
}
