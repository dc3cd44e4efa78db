// Stand-in for the Spine runtime (Spine, Spine.Unity): SkeletonGraphic, Skeleton, AnimationState and TrackEntry as plain state.
//
// No skeleton art is loaded: every animation is a placeholder of PlaceholderDuration seconds whose events, named after the
// animation in lower case, are "<name>_start" (at 0), "<name>_effect" (half way) and "<name>_end" (at the end), so code that
// waits for an animation's events goes on. SkeletonGraphic.Update advances its AnimationState by Time.deltaTime.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    public class EventData
    {
        public EventData(string name) { Name = name; }
        public string Name { get; }
    }

    public class Event
    {
        public Event(float time, EventData data) { Data = data; }
        public EventData Data { get; }
    }

    public class Skeleton
    {
        public void SetToSetupPose() { }
    }

    public class TrackEntry
    {
        internal int trackIndex;
        internal string animationName;
        internal bool loop;
        internal float trackTime;
        internal float lastTime = -1f;
    }

    public class AnimationState
    {
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Spine.Event e);

        public const float PlaceholderDuration = 1f;

        private readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public float TimeScale { get; set; } = 1f;

        public event TrackEntryEventDelegate Event;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry { trackIndex = trackIndex, animationName = animationName, loop = loop };
            tracks[trackIndex] = entry;
            return entry;
        }

        public void ClearTracks() => tracks.Clear();

        /// Advances every track by delta seconds (scaled) and fires the placeholder events passed on the way.
        public void Update(float delta)
        {
            foreach (TrackEntry entry in new List<TrackEntry>(tracks.Values))
            {
                float from = entry.lastTime;
                entry.trackTime += delta * TimeScale;
                float to = entry.trackTime;
                entry.lastTime = to;
                string key = entry.animationName.ToLowerInvariant();
                string[] names = { key + "_start", key + "_effect", key + "_end" };
                float[] times = { 0f, PlaceholderDuration / 2f, PlaceholderDuration };
                int lastCycle = entry.loop ? (int)(to / PlaceholderDuration) : 0;
                for (int cycle = from < 0 ? 0 : (int)(from / PlaceholderDuration); cycle <= lastCycle; cycle++)
                {
                    for (int i = 0; i < names.Length; i++)
                    {
                        float t = cycle * PlaceholderDuration + times[i];
                        if (t <= from || t > to) continue;
                        Event?.Invoke(entry, new Spine.Event(t, new EventData(names[i])));
                        if (!tracks.TryGetValue(entry.trackIndex, out TrackEntry now) || now != entry) goto nextEntry;
                    }
                }
            nextEntry:;
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
        [System.NonSerialized]
        private Spine.AnimationState state;
        [System.NonSerialized]
        private Skeleton skeleton;

        public Spine.AnimationState AnimationState => state ?? (state = new Spine.AnimationState());
        public Skeleton Skeleton => skeleton ?? (skeleton = new Skeleton());

        private void Update()
        {
            AnimationState.Update(Time.deltaTime);
        }
    }
}
