/*
 * Keeps a rolling stretch of road ahead of a moving location and tells listeners when pieces are
 * added or removed. Start lays two straight pieces, then random pieces each followed by a
 * straight, keeping mItems and the flattened world-space mTransforms in step. Move advances the
 * main location along mTransforms. Once a transform is passed, the location's item is looked up;
 * the first item is removed and disposed when the location is far enough in. A new random pair is
 * added when too few items lie ahead. Extra locations from CreateLocation are shifted back by the
 * removed count whenever the first item goes.
 */
using System.Collections.Generic;

using UnityEngine;

using Common.Event;

namespace Play.Road
{
    /// <summary>
    /// Event payload carrying the container that was added or removed.
    /// </summary>
    public struct RoadItemData
    {
        public RoadItemContainer roadItem;

        public RoadItemData(RoadItemContainer roadItem)
        {
            this.roadItem = roadItem;
        }
    }

    public class RoadEvent
    {
        public const string OnAddRoadItem = "add_road_item";
        public const string OnRemoveRoadItem = "remove_road_item";
    }

    public class RoadManager : EventDispatcher
    {
        /// <summary>
        /// Step size of every piece built through CreateRandomItem; the two pieces in Start pass 1f
        /// directly.
        /// </summary>
        private const float STEP_SIZE = 1f;
        /// <summary>
        /// Item index of the main location at which the first item is dropped. With 2, reaching
        /// item 2 removes item 0.
        /// </summary>
        private const int PRE_CACHE_ITEM_COUNT = 2;
        /// <summary>
        /// Threshold on items counted from the location's item onward; below it, another
        /// random-plus-straight pair is appended.
        /// </summary>
        private const int POST_CACHE_ITEM_COUNT = 10;

        private Material mRoadMaterial;

        private List<RoadItemContainer> mItems = new List<RoadItemContainer>(10);
        /// <summary>
        /// Every container's RoadTransforms concatenated in order, and a location's transformIndex
        /// points into this list. Each container starts at the previous one's last point, so each
        /// boundary holds the same position twice. The walk in MoveLocationInternal passes over
        /// that repeat as a zero-length gap.
        /// </summary>
        private List<RoadTransform> mTransforms = new List<RoadTransform>(100);

        private RoadLocation mLocation;

        private Dictionary<int, RoadLocation> mLocationMapping;
        private int mLocationIdGenerator;

        public RoadManager()
        {
            this.mLocationMapping = new Dictionary<int, RoadLocation>();
        }

        public List<RoadItemContainer> Items
        {
            get { return this.mItems; }
        }

        public List<RoadTransform> Transforms
        {
            get { return this.mTransforms; }
        }

        public Material roadMaterial
        {
            get { return this.mRoadMaterial; }
            set { this.mRoadMaterial = value; }
        }

        public RoadLocation Location
        {
            get { return this.mLocation; }
        }

        public float StepSize
        {
            get { return STEP_SIZE; }
        }

        /// <summary>
        /// Item 0 runs from z=-10 to z=0 and item 1 from z=0 to z=20. The loop then makes nine
        /// calls, each adding two items, for twenty items in all. Only the loop's items fire add
        /// events.
        /// </summary>
        public void Start()
        {
            RoadItemContainer item1 = new RoadItemContainer_Line(1f, 10f);
            item1.Build(new RoadTransform(new Vector3(0f, 0f, -10), Quaternion.identity));
            this.AddRoadItem(item1, false);

            RoadItemContainer item2 = new RoadItemContainer_Line(1f, 20f);
            item2.Build(new RoadTransform(Vector3.zero, Quaternion.identity));
            this.AddRoadItem(item2, false);

            for (int i = 1; i < POST_CACHE_ITEM_COUNT; ++i)
            {
                this.CreateRandomItem();
            }

            // Points the location at the first transform of mItems[1]. That transform comes right
            // after all of item 0's entries, which is why itemIndex is 1.
            int transformIndex = this.mItems[0].RoadTransforms.Count;
            RoadTransform transform = this.mTransforms[transformIndex];
            this.mLocation = new RoadLocation(transform.position, transform.rotation, 1, transformIndex);
        }

        /// <summary>
        /// The last transform is read again before each build, so the random piece starts where the
        /// road ends and the 10-unit straight starts where the random piece ends.
        /// </summary>
        private void CreateRandomItem()
        {
            RoadTransform previousRoadTransform = this.mTransforms[this.mTransforms.Count - 1];
            RoadItemContainer curItem = RoadItemBuilder.BuildRandom(STEP_SIZE, previousRoadTransform);
            this.AddRoadItem(curItem, true);

            // 插入一段直线
            previousRoadTransform = this.mTransforms[this.mTransforms.Count - 1];
            RoadItemContainer lineItem = RoadItemBuilder.BuildLine(STEP_SIZE, 10f, previousRoadTransform);
            this.AddRoadItem(lineItem, true);
        }

        //私有方法
        private void AddRoadItem(RoadItemContainer roadItem, bool fireEvent)
        {
            // The material is set on the container before it is stored and before the add event is
            // dispatched.
            roadItem.SetMaterial(this.roadMaterial);
            this.mItems.Add(roadItem);
            this.mTransforms.AddRange(roadItem.RoadTransforms);

            if (fireEvent)
                this.Dispatch(RoadEvent.OnAddRoadItem, new RoadItemData(roadItem));
        }

        public void Move(float moveDistance)
        {
            this.MoveLocationInternal(this.mLocation, moveDistance, PRE_CACHE_ITEM_COUNT, POST_CACHE_ITEM_COUNT);
        }

        /// <summary>
        /// Walks forward from the location's transform, using up moveDistance one gap at a time.
        /// From z=0 with next points at z=1 and z=2 and moveDistance 1.5, the first gap of 1 is
        /// used up and the index moves to z=1. Then 0.5 of the next gap gives t=0.5 and z=1.5. If
        /// the list runs out, the location stops on the last transform and the leftover distance is
        /// dropped.
        /// </summary>
        private void MoveLocationInternal(RoadLocation location, float moveDistance, int preCacheCount, int postCacheCount)
        {
            Vector3 position = location.position;
            Quaternion rotation = location.rotation;
            int index = location.transformIndex;
            bool needMovePosition = false;

            for (int i = index + 1; i < this.mTransforms.Count; ++i)
            {
                RoadTransform transform = this.mTransforms[i];
                float totalDistance = Vector3.Distance(position, transform.position);
                if (totalDistance >= moveDistance)
                {
                    // Interpolates from the current position and rotation, not from the previous
                    // transform, so a location already part-way through a gap keeps its progress.
                    float t = moveDistance / totalDistance;
                    position = Vector3.Lerp(position, transform.position, t);
                    rotation = Quaternion.Slerp(rotation, transform.rotation, t);
                    break;
                }
                else
                {
                    position = transform.position;
                    rotation = transform.rotation;
                    index = i;
                    needMovePosition = true;

                    moveDistance -= totalDistance;
                }
            }

            location.position = position;
            location.rotation = rotation;
            location.transformIndex = index;

            // The index only changes when a transform is fully passed, so item bookkeeping is
            // skipped for moves that stay within one gap.
            if (needMovePosition)
            {
                // Finds the item holding the index by summing item transform counts. With counts
                // 11 and 21, index 15 first gives total 32 > 15 at i=1.
                int i = 0, total = 0;
                for (; i < this.mItems.Count; ++i)
                {
                    RoadItemContainer curItem = this.mItems[i];
                    total += curItem.RoadTransforms.Count;
                    if (total > index)
                    {
                        break;
                    }
                }

                location.itemIndex = i;

                // At most one item is removed per call, however far in the location is.
                // MoveLocation passes int.MaxValue, so extra locations never remove items.
                if (i >= preCacheCount)
                {
                    RoadItemContainer first = this.mItems[0];
                    int removeCount = first.RoadTransforms.Count;

                    this.mItems.RemoveAt(0);
                    this.mTransforms.RemoveRange(0, removeCount);

                    // Shifts the main location and every mapped location back by the removed
                    // count.
                    this.OnRemoveFirstItem(removeCount);

                    // 道路移除了
                    this.Dispatch(RoadEvent.OnRemoveRoadItem, new RoadItemData(first));
                    first.Dispose();
                }

                // Adds one random piece and one straight when fewer than postCacheCount items
                // remain counting from i.
                if (this.mItems.Count - i < postCacheCount)
                {
                    this.CreateRandomItem();
                }
            }
        }

        /// <summary>
        /// 当移除第一条道路的时候
        /// </summary>
        /// <param name="transformCount">Transform count.</param>
        private void OnRemoveFirstItem(int transformCount)
        {
            this.mLocation.itemIndex--;
            // Keeps transformIndex on the same transform after RemoveRange dropped transformCount
            // entries from the front.
            this.mLocation.transformIndex -= transformCount;

            if (this.mLocationMapping.Count > 0)
            {
                foreach (KeyValuePair<int, RoadLocation> kvp in this.mLocationMapping)
                {
                    RoadLocation location = kvp.Value;
                    location.itemIndex--;
                    location.transformIndex -= transformCount;
                }
            }
        }

        /// <summary>
        /// A new location copies the main location's current state. Ids come from a counter and are
        /// not reused within one manager.
        /// </summary>
        public int CreateLocation()
        {
            int id = this.mLocationIdGenerator++;
            RoadLocation location = this.mLocation.Clone();
            this.mLocationMapping.Add(id, location);
            return id;
        }

        public void RemoveLocation(int id)
        {
            this.mLocationMapping.Remove(id);
        }

        /// <summary>
        /// Returns the type's default for an unknown or removed id.
        /// </summary>
        public RoadLocation GetLocation(int id)
        {
            RoadLocation location;
            this.mLocationMapping.TryGetValue(id, out location);
            return location;
        }

        public void MoveLocation(int id, float moveDistance)
        {
            RoadLocation location = this.GetLocation(id);
            // With preCacheCount set to int.MaxValue this never removes items, but it can still
            // append pieces when the threshold of 1 is met.
            this.MoveLocationInternal(location, moveDistance, int.MaxValue, 1);
        }

        public void Dispose()
        {
            for (int i = 0; i < this.mItems.Count; ++i)
            {
                this.mItems[i].Dispose();
            }

            this.mItems = null;
            this.mTransforms = null;
            this.mLocationMapping = null;
        }
    }
}
