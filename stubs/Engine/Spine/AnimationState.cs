// Stand-in for Spine's AnimationState, TrackEntry and Animation: a non-looping entry completes after one simulated second.
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        // Every animation looked up by name lasts one second: the skeleton data is blank.
        internal const float DefaultDuration = 1f;

        public string name;

        internal Animation(string name)
        {
            this.name = name;
        }

        public string Name => name;

        public float Duration => DefaultDuration;
    }

    public class TrackEntry
    {
        internal int trackIndex;
        internal float trackTime;
        internal float delay;
        internal bool completed;

        public Animation Animation { get; internal set; }

        public bool Loop { get; set; }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        /// <summary>
        /// Only Complete and End exist here; Spine also raises Start, Interrupt, Dispose and Event.
        /// </summary>
        public event TrackEntryDelegate Complete;
        public event TrackEntryDelegate End;

        readonly Dictionary<int, TrackEntry> current = new Dictionary<int, TrackEntry>();
        readonly Dictionary<int, List<TrackEntry>> queued = new Dictionary<int, List<TrackEntry>>();

        List<TrackEntry> Queue(int trackIndex)
        {
            if (!queued.TryGetValue(trackIndex, out List<TrackEntry> list))
                queued[trackIndex] = list = new List<TrackEntry>();
            return list;
        }

        // Replaces the track's entry at once: the old one and anything queued after it end.
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Queue(trackIndex).Clear();
            current.TryGetValue(trackIndex, out TrackEntry old);
            var entry = new TrackEntry { trackIndex = trackIndex, Animation = new Animation(animationName), Loop = loop };
            current[trackIndex] = entry;
            if (old != null) End?.Invoke(old);
            return entry;
        }

        // Queues an entry; a delay of 0 or less starts it when the entry before it completes.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var entry = new TrackEntry { trackIndex = trackIndex, Animation = new Animation(animationName), Loop = loop };
            List<TrackEntry> list = Queue(trackIndex);
            current.TryGetValue(trackIndex, out TrackEntry last);
            if (list.Count > 0) last = list[list.Count - 1];
            // On an empty track the entry starts at once and its delay is dropped; Spine waits out
            // a positive delay first.
            if (last == null)
            {
                current[trackIndex] = entry;
                return entry;
            }
            if (delay <= 0f)
            {
                float d = last.Animation.Duration;
                // Spine takes off the mix time between the two animations; this stub does not.
                delay += last.Loop ? d * (1 + (int)(last.trackTime / d)) : System.Math.Max(d, last.trackTime);
            }
            entry.delay = delay;
            list.Add(entry);
            return entry;
        }

        // Advances every track by `delta` seconds, raising Complete and End.
        internal void Update(float delta)
        {
            foreach (int trackIndex in new List<int>(current.Keys))
            {
                if (!current.TryGetValue(trackIndex, out TrackEntry entry) || entry == null) continue;
                entry.trackTime += delta;
                // Looping entries never raise Complete here; Spine raises it at the end of every
                // loop.
                if (!entry.Loop && !entry.completed && entry.trackTime >= entry.Animation.Duration)
                {
                    entry.completed = true;
                    Complete?.Invoke(entry);
                    if (!current.TryGetValue(trackIndex, out TrackEntry now) || now != entry) continue;
                }
                List<TrackEntry> list = Queue(trackIndex);
                if (list.Count > 0 && entry.trackTime >= list[0].delay)
                {
                    TrackEntry next = list[0];
                    list.RemoveAt(0);
                    next.trackTime = entry.trackTime - next.delay;
                    current[trackIndex] = next;
                    End?.Invoke(entry);
                }
            }
        }
    }
}
