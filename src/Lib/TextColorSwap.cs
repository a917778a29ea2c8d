/*
 * Toggles a Text's color between its original color and m_SwapColor, and SwapFlag records which
 * one is shown. The Text and its base color are captured lazily on the first Swap or
 * SetSwapCondition call, so the color it holds at that moment becomes the base.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lib{
	public class TextColorSwap : MonoBehaviour{
		[SerializeField] private Color m_SwapColor = new Color();
		private bool m_SwapFlag = false;
		private Text m_TargetText;
		private Color m_BaseColor;

		public bool SwapFlag{get{return m_SwapFlag;}}
		public void SetSwapColor(Color color){
			m_SwapColor = color;
		}

		public void Swap(){
			SetTargetImage();

			if(m_SwapFlag){
				m_TargetText.color = m_BaseColor;
			}else{
				m_TargetText.color = m_SwapColor;
			}
			m_SwapFlag = !m_SwapFlag;
		}

		public void SetSwapCondition(bool flag){
			SetTargetImage();

			m_SwapFlag = flag;
			if(flag){
				m_TargetText.color = m_SwapColor;
			}else{
				m_TargetText.color = m_BaseColor;
			}
		}

		private void SetTargetImage(){
			if(m_TargetText == null){
				m_TargetText = GetComponent<Text>();
				if(m_TargetText == null){
					Debug.LogError("Textコンポーネントがありません");
					return;
				}
				m_BaseColor = m_TargetText.color;
			}
		}
	}
}
