/*
 * Builds the result table from players already in rank order: index i becomes rank i+1, and the
 * score is FollowersCount. A player counts as dead when its GameObject is inactive in the
 * hierarchy. Bots get the other background, with their radiusColor as text color while alive and
 * the dead gray once dead. The non-bot player gets the player colors either way. Each row is
 * instantiated from the prefab, parented to container and stored at the same index in
 * rankResultUIs.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using DG.Tweening;

namespace Follower
{
	public class RankResultUIController : MonoBehaviour
	{
		public RectTransform itself;
		public RectTransform container;
		public GameObject rankResultUIPrefab;
		public Color colorBackgroundPlayer = Color.blue;
		public Color colorBackgroundOther = Color.black;
		public Color colorTextPlayer = Color.white;
		public Color colorTextOtherDead = Color.gray;
		private RankResultUI[] rankResultUIs;
		public RankResultUI[] RankResultUserInterfaces
		{
			get
			{
				return rankResultUIs;
			}
		}
		public void Initialize(List<Player> allPlayers)
		{
			// The array is sized to the list, so an empty list gives an empty array and no rows. A
			// repeated call replaces the array.
			rankResultUIs = new RankResultUI[allPlayers.Count];

			for (int i = 0; i < allPlayers.Count; i++)
			{
				Player player = allPlayers[i];
				Color colorBackground = colorBackgroundOther;
				Color colorText = colorTextOtherDead;

				int currentRank = i + 1;
				int score = player.FollowersCount;
				string name = player.PlayerName;
				bool isDead = false;

				if (player.IsBot)
				{
					colorBackground = colorBackgroundOther;
					if (player.gameObject.activeInHierarchy)
					{
						isDead = false;
						colorText = player.radiusColor;
					}
					else
					{
						isDead = true;
						colorText = colorTextOtherDead;
					}
				}
				else
				{
					colorBackground = colorBackgroundPlayer;
					colorText = colorTextPlayer;

					if (player.gameObject.activeInHierarchy)
					{
						isDead = false;
					}
					else
					{
						isDead = true;
					}
				}

				GameObject newUserInterface = Instantiate(rankResultUIPrefab);
				// The prefab must carry a RankResultUI component, or the Initialize call below
				// hits null.
				RankResultUI rankResultUI = newUserInterface.GetComponent<RankResultUI>();

				rankResultUI.Initialize(container, currentRank, score, name, isDead, colorBackground, colorText);
				rankResultUIs[i] = rankResultUI;
			}
		}
	}
}
