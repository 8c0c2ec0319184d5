// Stands in for UnityEngine.Social and UnityEngine.SocialPlatforms: a sign-in service with no account, so sign-in fails.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new SocialPlatforms.Local();

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ShowAchievementsUI();
    }

    public class Local : ISocialPlatform
    {
        readonly Impl.LocalUser m_LocalUser = new Impl.LocalUser();
        public ILocalUser localUser { get { return m_LocalUser; } }
        public void ShowAchievementsUI() { }
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class LocalUser : ILocalUser
    {
        public bool authenticated { get { return false; } }
        /// <summary>
        /// Sign-in always reports failure here, unlike Unity's Local platform, which signs in a
        /// local test user.
        /// </summary>
        public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
    }
}
