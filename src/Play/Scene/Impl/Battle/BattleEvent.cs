/*
 * Declares the string keys for battle events sent through the event dispatcher, plus a small
 * payload struct holding a road prop.
 */
namespace Play.Scene.Impl.Battle
{
    using Common.Event;
    using Play.Road;

    public struct RoadPropData
    {
        public RoadProp prop;

        public RoadPropData(RoadProp prop)
        {
            this.prop = prop;
        }
    }

    /// <summary>
    /// The keys are plain strings, so each must stay distinct; listeners match on these exact
    /// values.
    /// </summary>
    public class BattleEvent
    {
        public const string OnPreStart = "prestart";
        public const string OnStart = "start";
        public const string OnAddRoadProp = "AddRoadProp";
        public const string OnRemoveRoadProp = "RemoveRoadProp";
        public const string OnHitObstruct = "hitObstruct";
        public const string OnFinish = "finish";
        public const string OnRevive = "revive";
        public const string OnHideUI = "hideUI";
        public const string OnShowUI = "showUI";
    }
}
