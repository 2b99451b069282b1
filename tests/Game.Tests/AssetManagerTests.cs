/*
 * Checks assets through the game's managers. Character and Spine loads hand a named blank asset to
 * their targets, and a preload with nothing missing finishes at once. A failed picture download
 * leaves the image empty and is fetched again once the server is back. SpriteManager gives icons
 * and textures by number or name. Each test makes its own GameSession and disposes it with using.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests;

public class AssetManagerTests
{
    [Fact]
    public void LoadsHandTheirBlankAssetToTheTarget()
    {
        using var game = new GameSession();
        RawImage portrait = new GameObject("portrait").AddComponent<RawImage>();
        // The portrait starts inactive so that the check below shows the load turning it on.
        portrait.gameObject.SetActive(false);
        SkeletonGraphic spine = new GameObject("spine").AddComponent<SkeletonGraphic>();
        bool loaded = false;

        AssetBundleManager.Instance.LoadCharacter("1001", portrait, () => loaded = true);
        AssetBundleManager.Instance.LoadCharacterSpine("1001", spine);
        // One simulated second of frames lets both loads finish before anything is checked.
        game.Run("wait 1");

        Assert.True(loaded);
        Assert.True(portrait.gameObject.activeSelf);
        Assert.Equal("character", Assert.IsType<Texture2D>(portrait.texture).name);
        Assert.Equal("1001_SkeletonData", spine.skeletonDataAsset.name);
    }

    // The stand-in's bundle list is empty and every asset is present, so nothing is queued.
    [Fact]
    public void PreloadWithNothingMissingRunsItsActionAtOnce()
    {
        using var game = new GameSession();
        bool done = false;

        AssetBundleManager.Instance.LoadAsset("Character/1001/character.png");
        AssetBundleManager.Instance.Preload(() => done = true);

        Assert.True(done);
        Assert.Equal(0f, AssetBundleManager.Instance.TotalDownloadCount);
        Assert.DoesNotContain("[Popup_Loading]", game.Run("wait 1"));
    }

    [Fact]
    public void AFailedPictureDownloadIsNotShownNorCachedSoItIsFetchedAgain()
    {
        using var game = new GameSession();
        Image banner = new GameObject("banner").AddComponent<Image>();
        string url = game.Server.BaseUrl + "banner.png";
        int done = 0;

        // With the local server stopped the request fails: the callback still runs once (done is
        // 1), but the image gets no sprite.
        game.Server.Stop();
        DownloadManager.Instance.DownloadPictureAsSpriteFromUrl(url, banner, true, () => done++);
        game.Run("wait 1");
        Assert.Equal(1, done);
        Assert.Null(banner.sprite);

        // After restarting the server, asking for the same URL gives a sprite, which shows the
        // failure was not kept as a cached result.
        game.Server.Start();
        DownloadManager.Instance.DownloadPictureAsSpriteFromUrl(url, banner, true, () => done++);
        game.Run("wait 1");
        Assert.Equal(2, done);
        Assert.NotNull(banner.sprite);
    }

    [Fact]
    public void SpriteManagerGivesIconsAndTexturesByName()
    {
        using var game = new GameSession();
        SpriteManager sprites = SpriteManager.Instance;

        // Numbers map to named icons: talent 13 gives the SSR icon, rarity 12 the S_SR one, talent
        // 99 the R one, and currency 7 the gem.
        Assert.Equal("common_icon_character_Level_SSR", sprites.GetTalentImage(13).name);
        Assert.Equal("common_icon_character_Level_S_SR", sprites.GetRarityImage(12).name);
        Assert.Equal("common_icon_character_Level_R", sprites.GetTalentImage(99).name);
        Assert.Equal("common_icon_gem", sprites.GetCurrencySprite(7).name);
        Assert.Equal("potion", sprites.LoadItemTexture("potion").name);
        Assert.Equal("head", sprites.GetCharacterHeadTexture("1001").name);
    }
}
