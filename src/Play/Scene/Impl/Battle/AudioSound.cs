/*
 * Static helpers play battle sound effects by passing one of the path constants below to
 * AudioManager.Instance.PlaySound, with false as the second argument. The class holds no state, so
 * the calls can come in any order.
 */
namespace Play.Scene.Impl.Battle
{
    using Audio;
    using UnityEngine;

    public class AudioSound
    {
        /// <summary>
        /// These resource paths are what the Play methods below pass as PlaySound's first argument.
        /// </summary>
        public const string HitCoin = "audio/hitcoin";
        public const string HitProp = "audio/hitprop";
        public const string HitDiamond = "audio/hitprop";
        public const string ObstructExplosion = "audio/obstructexplosion";
        public const string BallExplosion = "audio/explosion";
        public const string BattleEnd = "audio/battleend";

        public static void PlayHitCoin(GameObject target)
        {
            AudioManager.Instance.PlaySound(HitCoin, false);
        }

        public static void PlayHitProp(GameObject target)
        {
            AudioManager.Instance.PlaySound(HitProp, false);
        }

        public static void PlayHitDiamond(GameObject target)
        {
            AudioManager.Instance.PlaySound(HitProp, false);
        }

        public static void PlayObstructExplosion(GameObject target)
        {
            AudioManager.Instance.PlaySound(ObstructExplosion, false);
        }

        public static void PlayBallExplosion(GameObject target)
        {
            AudioManager.Instance.PlaySound(BallExplosion, false);
        }

        /// <summary>
        /// Plays the BattleEnd path; unlike the other helpers it takes no GameObject.
        /// </summary>
        public static void PlayBallEnd()
        {
            AudioManager.Instance.PlaySound(BattleEnd, false);
        }
    }
}
