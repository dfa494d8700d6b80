/*
 * Checks a dungeon boss manager in play. The test boots a player, places the manager at a given
 * distance, then advances the engine clock in slices. It asserts when the boss body spawns under
 * the manager, when the opening begins, that the player is put on auto-play for it, which title
 * strings fill the public panel, and that control comes back afterwards. The second test shows
 * that the opening waits on distance.
 */
using UnityEngine;
using Xunit;

public class JHDungeonBossMngTests : GameTest
{
	[Fact]
	public void ManagerMakesItsBossThenOpensTheFightWithTheSetsTitlesAndGivesControlBack()
	{
		shooterRoot player = BossKit.Boot(1);
		JHDungeonBossMng manager = BossDestinyTests.DungeonBoss("B_BigTeemoVayne", "BigMonMng", new Vector3(0f, 0f, 4f), BossTeemoVayneTests.JHTeemoPrefab());
		// 0.9 s and then 0.2 s bracket the spawn: there is no current mob at 0.9 s, and there is
		// one by 1.1 s.
		Engine.Run(0.9f);
		Assert.True(manager.m_pCurrMob == null);
		Engine.Run(0.2f);
		GameObject boss = manager.m_pCurrMob;
		Assert.Equal("BigMonMngbody", boss.name);
		Assert.Same(manager.transform, boss.transform.parent);
		Assert.Contains(boss.transform, Scene.One.oneMobsManager.mobAs);

		// The two RunUntil calls bracket the opening. It must not start within 3.7 s after the
		// spawn check, but must start in the 0.4 s after that.
		Assert.False(Engine.RunUntil(() => manager.m_bOpening, 3.7f));
		Assert.True(Engine.RunUntil(() => manager.m_bOpening, 0.4f));
		Assert.True(Engine.RunUntil(() => player.isAutoPlaying, 0.1f));
		string[] names = Scene.One.transform.Find("TextDatas/BossName").GetComponent<StringStore_Google>().strings();
		Assert.True(Engine.RunUntil(() => manager.m_pMob_Src.myHPUILabel != null, 5f));
		Assert.Equal(names[11], player.panel__Public.wigets[8].GetComponent<UILabel>().text);
		Assert.Equal(names[10], player.panel__Public.wigets[7].GetComponent<UILabel>().text);
		Assert.Equal("1500/1500", manager.m_pMob_Src.myHPUILabel.text);
		Assert.True(Engine.RunUntil(() => !player.isAutoPlaying, 2f));
		Assert.False(manager.m_pMob_Src.m_bOpening);
	}

	[Fact]
	public void FightOpensOnlyOnceThePlayerComesWithinSixMetres()
	{
		shooterRoot player = BossKit.Boot(1);
		// At 6.5 m away, six seconds pass with no opening. Moving the player to z = 1 leaves him
		// 5.5 m off, and the opening follows within 0.1 s.
		JHDungeonBossMng manager = BossDestinyTests.DungeonBoss("B_BigTeemoVayne", "BigMonMng", new Vector3(0f, 0f, 6.5f), BossTeemoVayneTests.JHTeemoPrefab());
		Assert.False(Engine.RunUntil(() => manager.m_bOpening, 6f));
		player.SetMyTransform(new Vector3(0f, 0f, 1f), 0f);
		Assert.True(Engine.RunUntil(() => manager.m_bOpening, 0.1f));
	}
}
