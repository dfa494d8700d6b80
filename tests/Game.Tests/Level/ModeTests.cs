using UnityEngine;
using Xunit;

// The level's pieces that differ by mode: each test puts the piece in a level played in normal mode and in another.
public class ControlRealBlackRoofTests : GameTest
{
	static GameObject RoofFor(shooterRoot.ENUMgameMode mode)
	{
		Scene.Player.GameMode = mode;
		GameObject roof = new GameObject("RealBlackRoof");
		roof.SetActive(false);
		Make<ControlRealBlackRoof>("BlackRoofControl").realBlackRoof = roof;
		Engine.Step();
		return roof;
	}

	[Fact]
	public void TheRealBlackRoofShowsOnlyInTheAbyss()
	{
		LevelKit.Boot();
		Assert.False(RoofFor(shooterRoot.ENUMgameMode.Normal).activeSelf);
		Assert.True(RoofFor(shooterRoot.ENUMgameMode.Abyss).activeSelf);
	}
}

public class IfHardDestroyTests : GameTest
{
	[Fact]
	public void GoesInHardModeStaysInNormal()
	{
		shooterRoot player = LevelKit.Boot();
		IfHardDestroy normal = Make<IfHardDestroy>("EasyCrate");
		Engine.Step();
		player.HardMode = true;
		IfHardDestroy hard = Make<IfHardDestroy>("EasyCrate");
		Engine.Step();
		Assert.True(normal != null);
		Assert.True(hard == null);
	}
}

public class IfNormalDestroyTests : GameTest
{
	[Fact]
	public void GoesInNormalModeStaysInHard()
	{
		shooterRoot player = LevelKit.Boot();
		IfNormalDestroy normal = Make<IfNormalDestroy>("HardBarricade");
		Engine.Step();
		player.HardMode = true;
		IfNormalDestroy hard = Make<IfNormalDestroy>("HardBarricade");
		Engine.Step();
		Assert.True(normal == null);
		Assert.True(hard != null);
	}
}

public class IfMobileDestroyTests : GameTest
{
	[Fact]
	public void GoesOnPhonesStaysOnComputers()
	{
		shooterRoot player = LevelKit.Boot();
		IfMobileDestroy pc = Make<IfMobileDestroy>("KeyboardHint");
		Engine.Step();
		player.isMobilePlatform = true;
		IfMobileDestroy phone = Make<IfMobileDestroy>("KeyboardHint");
		Engine.Step();
		Assert.True(pc != null);
		Assert.True(phone == null);
	}
}

public class IfHardModeTests : GameTest
{
	// At Start its object stays on in hard mode and goes off in normal mode; Start only comes while the object is on, so
	// a hidden one stays hidden.
	[Fact]
	public void AShownObjectStaysInHardModeAndGoesInNormalModeAndAHiddenOneIsNotShown()
	{
		shooterRoot player = LevelKit.Boot();
		player.HardMode = true;
		IfHardMode shown = Make<IfHardMode>("HardTurret");
		IfHardMode hidden = Make<IfHardMode>("HardTurret");
		hidden.gameObject.SetActive(false);
		Engine.Run(0.5f);
		Assert.True(shown.gameObject.activeSelf);
		Assert.False(hidden.gameObject.activeSelf);
		player.HardMode = false;
		IfHardMode normal = Make<IfHardMode>("HardTurret");
		Engine.Step();
		Assert.False(normal.gameObject.activeSelf);
	}
}
