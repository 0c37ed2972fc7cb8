/*
 * Small checks of engine-facing behaviour after a boot: the layer map and its collision matrix,
 * the loading spinner, the side bar scroll, particle settings and HSV colour conversion.
 */
using System.Linq;
using callevan;
using UnityEngine;
using Xunit;

public class SmallBehaviourTests : GameRun
{
	[Fact]
	public void TheLayerManagerMapsTheLayersAndAppliesTheCollisionMatrix()
	{
		ToTitle();
		c03t02.LayerManager layers = c03t02.LayerManager.I;
		// Bubble is layer 9 and Enemy is 13. Bubbles collide with each other and with layer 11,
		// enemies collide with bubbles but not with each other, and layer 8 ignores bubbles.
		Assert.Equal(9, layers.getLayerIndex("Bubble"));
		Assert.Equal("Enemy", layers.getLayerName(13));
		Assert.False(Physics2D.GetIgnoreLayerCollision(9, 9));
		Assert.False(Physics2D.GetIgnoreLayerCollision(9, 11));
		Assert.False(Physics2D.GetIgnoreLayerCollision(13, 9));
		Assert.True(Physics2D.GetIgnoreLayerCollision(13, 13));
		Assert.True(Physics2D.GetIgnoreLayerCollision(8, 9));
	}

	[Fact]
	public void SpinnerSideBarsAndParticleSettingsFollowTheirFields()
	{
		Boot();
		Run("wait 220");
		Transform loading = Find<submit.Fade>().loadingObj.transform;
		// A rotation whose w is not 1 shows that the spinner has turned away from identity.
		Assert.NotEqual(1f, loading.rotation.w, 3);
		Run("wait 60");
		Material bar = Find<SideBar>().GetComponent<Renderer>().sharedMaterial;
		Assert.Equal(-0.62f, bar.textureOffsets["_MainTex"].x);
		// The side bar holds x at -0.62 and scrolls y at 0.1 per second, wrapping at 1.
		Assert.Equal(Mathf.Repeat(Time.time * 0.1f, 1f), bar.textureOffsets["_MainTex"].y, 3);
		GameObject explosion = Scene.makeGameObject("callevan/Prefabs/Particle/BubbleHugeExplosionPT", Find<GameScene>().gameObject);
		Run("wait 1");
		Assert.Equal(1.2f, explosion.GetComponent<ParticleSystem>().playbackSpeed);
		Assert.Equal("Effect", explosion.GetComponent<Renderer>().sortingLayerName);
		Assert.Equal(5, explosion.GetComponent<Renderer>().sortingOrder);
	}

	[Fact]
	public void HsvColorRoundTripsAndGreysOut()
	{
		Color orange = new Color(1f, 0.5f, 0f, 0.7f);
		HSVColor hsv = new HSVColor(orange);
		// Orange gives hue 30 and saturation 255. With saturation set to 0 the colour turns white,
		// because its value stays full.
		Assert.Equal(30, hsv.h);
		Assert.Equal(255, hsv.s);
		Color back = hsv.color();
		Assert.Equal(orange.r, back.r, 2);
		Assert.Equal(orange.g, back.g, 2);
		Assert.Equal(orange.a, back.a);
		hsv.s = 0;
		Assert.Equal(new[] { 1f, 1f, 1f }, new[] { hsv.color().r, hsv.color().g, hsv.color().b });
	}
}
