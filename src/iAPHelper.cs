/*
 * Passes this button's IsRestore setting to iAPManager whenever the Button on the same GameObject
 * is clicked. The Button is looked up on Init and on the editor Reset, but only if it is not
 * already set. The click listener is added in Late_OnEnable and removed in Late_OnDisable, so
 * re-enabling does not register it twice.
 */
using DG.Tweening;
using LorvaTor;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using Sirenix.OdinInspector;
using Sirenix.Serialization;


public class iAPHelper : LateBehaviour
{
	public bool IsRestore;

	[ShowInInspector]
    [ReadOnly]
    [OdinSerialize]
    private Button m_Button;

    [Button]
	public void SetRefs()
	{
        if(m_Button == null)
        {
            m_Button = GetComponent<Button>();
        }
	}

    protected override void Init()
    {
        SetRefs();
    }

    protected override void Late_OnEnable()
	{
        if (m_Button != null)
        {
            m_Button.onClick.AddListener(onPurchaseClicked);
        }
	}


	protected override void Late_OnDisable()
	{
        if (m_Button != null)
        {
            m_Button.onClick.RemoveListener(onPurchaseClicked);
        }
	}

	void onPurchaseClicked()
	{
		iAPManager.SetIsRestore(IsRestore);
	}

	void Reset()
	{
		SetRefs();
	}



}
