/*
 * Sets a step-up banner's look from one of three states.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaStepupBannerControl : MonoBehaviour {

    public Image m_Banner;
    public Image m_GetItem;
    public GameObject m_Next;
    public GameObject m_SpecialIcon;
    public GameObject m_Clear;

    public enum StepUpBannerState
    {
        end,
        now,
        destination,
    }

    /// <summary>
    /// Resets first, hiding m_Next and setting both images to one color, so nothing carries over
    /// from an earlier call. The end state then tints both images with col, now shows m_Next, and
    /// destination keeps the reset. col is used only by the end state.
    /// </summary>
    public void SetBannerState(StepUpBannerState state,Color col)
    {
        m_Next.SetActive(false);
        m_Banner.color = new Color(255, 255, 255, 255);
        m_GetItem.color = new Color(255, 255, 255, 255);
        
        switch (state)
        {
            case StepUpBannerState.end:
                    m_Banner.color = col;
                    m_GetItem.color = col;
                break;
            case StepUpBannerState.now:
                    m_Next.SetActive(true);
                break;
            case StepUpBannerState.destination:
                break;
        }
    }
}
