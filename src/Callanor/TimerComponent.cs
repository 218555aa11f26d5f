/*
 * Gives game code two independent timer wheels. One advances each frame by scaled Time.deltaTime,
 * so it slows or pauses with Time.timeScale; the other advances by unscaled time. Each helper
 * numbers ids on its own, so an id from Add goes to Delete and one from AddUnscaled goes to
 * DeleteUnscaled.
 */
using System;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace Callanor
{
    public class TimerComponent : GameFrameworkComponent
    {
        TimerHelper mHelper;
        TimerHelper mUnscaledTimeHelper;

        [SerializeField]
        int mTimerCount = 0;

        protected override void Awake()
        {
            base.Awake();

            mHelper = new TimerHelper();
            mHelper.init();
            mUnscaledTimeHelper = new TimerHelper();
            mUnscaledTimeHelper.init();
        }

        void Update()
        {
            mTimerCount = mHelper.Count;
            mHelper.tick(Time.deltaTime);
            mUnscaledTimeHelper.tick(Time.unscaledDeltaTime);
        }

        public void Delete(int id)
        {
            mHelper.del(id);
        }

        public int Add(int delay, int cycle, Func<int, int> handler)
        {
            return mHelper.add(delay, cycle, handler);
        }

        public void DeleteUnscaled(int id)
        {
            mUnscaledTimeHelper.del(id);
        }

        public int AddUnscaled(int delay, int cycle, Func<int, int> handler)
        {
            return mUnscaledTimeHelper.add(delay, cycle, handler);
        }

        public void DeleteAll()
        {
            // Fresh helpers restart ids at 1 and drop every pending timer without running it.
            mHelper = new TimerHelper();
            mHelper.init();
            mUnscaledTimeHelper = new TimerHelper();
            mUnscaledTimeHelper.init();
        }
    }
}
