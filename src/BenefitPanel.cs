/*
 * Opens and closes a benefit panel and marks four entries with effects: 0 for invest returns, 1
 * for benefits, 2 for activities and 3 for free gacha, each set from a hero check in Open. While
 * open it listens for GACHA_UPDATE so the gacha effect can turn on after the request Open sends.
 */
using System;
using ZalleVik;
using UnityEngine;


public class BenefitPanel : MonoBehaviour
{
	public GameObject[] m_sfx = new GameObject[4];

	public void SetSFXVisible(uint index, bool visible)
	{
		if(index >= m_sfx.Length)
			return;
		// Turning the object off first makes a visible request re-enable it even when it was
		// already active.
		m_sfx[index].SetActive(false);
		m_sfx[index].SetActive(visible);
	}

	protected void OnMPEventHandler(MPEventArgs args)
	{
		if(args.Type == MPETypes.GACHA_UPDATE)
		{
			if(Hero.MyHero.ShouldFreeGacha())
				SetSFXVisible(3, true);
		}
	}

	public void Open()
	{
		MPEventManager.Instance.onMPEvent += OnMPEventHandler;
		gameObject.SetActive(true);

		Hero.MyHero.GameServerSession.m_GachaHandler.SendGetGachaItems();

		if(Hero.MyHero != null)
		{
			if(Hero.MyHero.HasBenefitAvailable())
				SetSFXVisible(1, true);
			else
				SetSFXVisible(1, false);

			if(Hero.MyHero.HasActivityAvailable())
				SetSFXVisible(2, true);
			else
				SetSFXVisible(2, false);



			if(Hero.MyHero.ShouldFreeGacha())
				SetSFXVisible(3, true);
			else
				SetSFXVisible(3, false);

			if(Hero.MyHero.HaveInvestBackToGet())
				SetSFXVisible(0, true);
			else
				SetSFXVisible(0, false);
		}

	}

	public void Close()
	{
		MPEventManager.Instance.onMPEvent -= OnMPEventHandler;
		for(int i = 0; i < m_sfx.Length; ++i)
		{
			m_sfx[i].SetActive(false);
		}
		gameObject.SetActive(false);
	}
	public void Toggle()
	{
		if(gameObject.activeSelf)
			Close();
		else
			Open();
	}
}
