/*
 * Describes how to make a road item. The base config builds nothing, while the generic form
 * creates a T by reflection, passing the step size and then one to three stored arguments to a T
 * constructor, and builds it from the start transform.
 */
using System;

namespace Play.Road
{
    public class RoadItemConfig
    {
        public RoadItemConfig()
        {

        }

        public virtual RoadItemContainer Build(float stepSize, RoadTransform start)
        {
            return null;
        }
    }

    public class RoadItemConfig<T> : RoadItemConfig where T : RoadItemContainer
    {
        public object[] paramList;

        public RoadItemConfig(object[] paramList)
        {
            this.paramList = paramList;
        }

        public override RoadItemContainer Build(float stepSize, RoadTransform start)
        {
            Type type = typeof(T);

            T item;
            // The stored arguments must match a T constructor in order after the step size, and
            // any other count throws.
            if (paramList.Length == 1)
            {
                item = Activator.CreateInstance(type, stepSize, paramList[0]) as T;
            }
            else if (paramList.Length == 2)
            {
                item = Activator.CreateInstance(type, stepSize, paramList[0], paramList[1]) as T;
            }
            else if (paramList.Length == 3)
            {
                item = Activator.CreateInstance(type, stepSize, paramList[0], paramList[1], paramList[2]) as T;
            }
            else
            {
                throw new Exception("unsupport params");
            }
            // Build runs only after construction, so the container lays its road from the given
            // start.
            item.Build(start);

            return item;
        }
    }
}
