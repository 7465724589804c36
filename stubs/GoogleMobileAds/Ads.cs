/*
 * Stand-in for the mobile ad service: banners and interstitials keep their shown, loaded and
 * destroyed state and nothing is fetched. LoadAd loads at once; an interstitial that is shown
 * closes by itself on a later frame, raising AdClosing then AdClosed, and must be loaded again.
 */
using System;
using UnityEngine;

namespace GoogleMobileAds
{
    /// <summary>The namespace AdMob names; nothing in it is called.</summary>
    public interface IMobileAds { }
}

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public sealed class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
        public static readonly AdSize MediumRectangle = new AdSize();
    }

    public sealed class AdRequest
    {
        public sealed class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public sealed class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { Position = position; }

        public AdPosition Position { get; private set; }
        public bool IsLoaded { get; private set; }
        public bool IsDestroyed { get; private set; }

        /// <summary>A banner shows once loaded unless it was hidden.</summary>
        public bool IsShown { get { return shown && IsLoaded && !IsDestroyed; } }

        bool shown = true;

        public void LoadAd(AdRequest request) { IsLoaded = !IsDestroyed; }
        public void Show() { shown = true; }
        public void Hide() { shown = false; }
        public void Destroy() { IsDestroyed = true; }
    }

    public sealed class InterstitialAd
    {
        bool loaded;

        public InterstitialAd(string adUnitId) { }

        public bool IsShown { get; private set; }
        public bool IsDestroyed { get; private set; }

        public event EventHandler<EventArgs> AdClosing;
        public event EventHandler<EventArgs> AdClosed;

        public void LoadAd(AdRequest request) { loaded = !IsDestroyed; }

        public bool IsLoaded() { return loaded && !IsDestroyed; }

        public void Show()
        {
            if (!IsLoaded() || IsShown)
                return;
            IsShown = true;
            loaded = false;
            Engine.Later(Close);
        }

        void Close()
        {
            IsShown = false;
            if (AdClosing != null)
                AdClosing(this, EventArgs.Empty);
            if (AdClosed != null)
                AdClosed(this, EventArgs.Empty);
        }

        public void Destroy() { IsDestroyed = true; }
    }
}
