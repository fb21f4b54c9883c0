/*
 * Holds a road position and rotation with an item index and a transform index. Clone returns a new
 * instance whose value-type fields are copies, so changing it leaves the original unchanged.
 */
using UnityEngine;

namespace Play.Road
{
    public class RoadLocation
    {
        public Vector3 position;
        public Quaternion rotation;
        public int itemIndex;
        public int transformIndex;

        public RoadLocation(Vector3 position, Quaternion rotation, int itemIndex, int transformIndex)
        {
            this.position = position;
            this.rotation = rotation;
            this.itemIndex = itemIndex;
            this.transformIndex = transformIndex;
        }

        public RoadLocation Clone()
        {
            return new RoadLocation(position, rotation, itemIndex, transformIndex);
        }
    }
}
