/*
 * Schedules millisecond callbacks on a hierarchical timing wheel that tick advances. Time moves in
 * 20 ms jiffies, and the lowest of four 256-slot wheels holds timers due within 5,120 ms. Each
 * higher wheel's slot spans one full turn of the wheel below. tick turns the lowest wheel once per
 * elapsed jiffy and moves due timers into executeTimers; when a wheel completes a turn, it
 * re-places the timers in the next slot of the wheel above by their deadline. Handlers run after
 * all jiffies are processed, mapSnTimer tracks every live timer by id, and deleting a timer only
 * flags it and unlinks it from its slot.
 */
using System;
using System.Collections.Generic;

namespace Callanor
{
    // 时间轮定时器(线程不安全)
    public class TimerHelper
    {
        class Timer
        {
            public int sn;
            public int cycle;
            /// <summary>
            /// Absolute due time in ms on the now() clock, used to re-place the timer when its
            /// upper-wheel slot is cascaded.
            /// </summary>
            public int deadline;
            public Func<int, int> handler;
            /// <summary>
            /// A flagged timer still sitting in executeTimers or an upper slot is skipped or
            /// dropped when it is reached.
            /// </summary>
            public bool delete;
            /// <summary>
            /// The slot list holding the timer, so innerDel can unlink it; clearing a slot into
            /// executeTimers leaves this pointing at the emptied list.
            /// </summary>
            public LinkedList<Timer> container;
        }

        int jiffies_msec = 20;

        int nextSn;
        float jiffies_sec; // 时间轮转走一格所需时间(单位秒)
        Wheel[] wheels;
        /// <summary>
        /// Time shorter than one jiffy, carried over into the next tick.
        /// </summary>
        float pileSecs;
        float nowTime; // 时间轮已处理了的时间
        Dictionary<int, Timer> mapSnTimer;
        LinkedList<Timer> executeTimers;

        /// <summary>
        /// 当前定时器数量
        /// </summary>
        public int Count { get { return mapSnTimer.Count; } }

        // 初始化
        public void init()
        {
            jiffies_sec = jiffies_msec * 0.001f;
            wheels = new Wheel[4];
            for (int i = 0; i < 4; i++)
            {
                // Wheel i has slots of 20·256^i ms: 20 ms on wheel 0, 5,120 ms on wheel 1 and
                // 1,310,720 ms on wheel 2.
                wheels[i] = new Wheel(jiffies_msec * intpow(Wheel.dial_scale, i), jiffies_msec);
                if (i > 0)
                {
                    wheels[i - 1].nextWheel = wheels[i];
                }
            }
            mapSnTimer = new Dictionary<int, Timer>();
            executeTimers = new LinkedList<Timer>();
        }

        // 逻辑运转
        internal void tick(float deltaTime)
        {
            // 累计已流逝的时间
            nowTime += deltaTime;

            // 累计未满一格的时间
            pileSecs += deltaTime;
            int jiffies = 0;
            // Example: deltaTime 0.05 with nothing carried gives 2 jiffies and leaves about 0.01 s
            // in pileSecs.
            while (pileSecs >= jiffies_sec)
            {
                pileSecs -= jiffies_sec;
                jiffies++;
            }

            for (int i = 0; i < jiffies; i++)
            {
                LinkedList<Timer> t0Dial = wheels[0].nextDial();
                // 时间到，移入执行列表
                LinkedListNode<Timer> nt = t0Dial.First;
                for (int j = 0; j < t0Dial.Count; j++)
                {
                    Timer node = nt.Value;
                    executeTimers.AddLast(node);
                    nt = nt.Next;
                }
                t0Dial.Clear();

                // 维护时间轮
                for (int w = 0; w < wheels.Length; w++)
                {
                    Wheel wl = wheels[w];
                    // 转过一圈则上一级时间轮转一格，未满一圈则维持现状
                    if (wl.head != Wheel.dial_scale)
                    {
                        break;
                    }
                    else
                    {
                        wl.head = 0; // cpu指针归零
                    }
                    if (wl.nextWheel != null)
                    {
                        // Cascading takes the upper wheel's current slot and re-adds each timer by
                        // its remaining time, which usually places it on a lower wheel.
                        LinkedList<Timer> tiDial = wl.nextWheel.nextDial(); // 上一层时间轮
                        LinkedListNode<Timer> nt1 = tiDial.First;

                        // 将上一层时间轮当前格的定时器重新分配
                        for (int o = 0; o < tiDial.Count; o++)
                        {
                            Timer node = nt1.Value;

                            // 已删除
                            if (node.delete)
                            {
                                mapSnTimer.Remove(node.sn);
                            }
                            else
                            {
                                innerAdd(node.deadline, node); // 定时器重新分配位置
                            }
                            nt1 = nt1.Next;
                        }
                        // 导index链完毕
                        tiDial.Clear();
                    }
                }
            }

            // 回调阶段
            while (executeTimers.Count > 0)
            {
                Timer tm = executeTimers.First.Value;
                executeTimers.Remove(tm);
                bool remove_from_map = true;

                if (!tm.delete)
                {
                    // The handler's return value becomes the next interval in ms, so rescheduling
                    // depends on it and not on the cycle given to add. A result of 0 or less ends
                    // the timer and removes it from the map.
                    tm.cycle = tm.handler(tm.sn);

                    // 重新添加新的时间排序
                    if (tm.cycle > 0)
                    {
                        innerAdd(now() + tm.cycle, tm);
                        remove_from_map = false; // 已重新添加，不从map表中移除
                    }
                }
                if (remove_from_map)
                {
                    mapSnTimer.Remove(tm.sn);
                }
            }
        }

        public void del(int sn)
        {
            Timer tm;
            // Unknown or already finished ids are ignored.
            if (mapSnTimer.TryGetValue(sn, out tm))
            {
                innerDel(tm);
            }
        }

        /// <summary>
        /// 添加定时器，不建议使用（仅为游戏框架接口准备）
        /// </summary>
        /// <param name="delay">延时毫秒</param>
        /// <param name="cycle">周期毫秒，0永不重复</param>
        /// <param name="handler">处理者</param>
        /// <returns>定时器标识</returns>
        internal int add(int delay, int cycle, Func<int, int> handler)
        {
            Timer tm = new Timer();
            // Ids start at 1 and rise by one per added timer within this helper.
            tm.sn = fetchSn();
            tm.cycle = cycle;
            tm.handler = handler;
            mapSnTimer[tm.sn] = tm;

            innerAdd(now() + delay, tm);

            return tm.sn;
        }

        internal int add(int delay, Action<int> handler)
        {
            // The wrapped handler returns 0, so this timer fires once.
            return add(delay, 0, (sn) => { handler(sn); return 0; });
        }

        int fetchSn()
        {
            return ++nextSn;
        }

        /// <summary>
        /// 返回当前时间点
        /// </summary>
        int now()
        {
            // Truncates accumulated seconds to whole ms; for example, 1.2345 s gives 1234.
            return (int)(nowTime * 1000);
        }

        void innerDel(Timer tm)
        {
            innerDel(tm, true);
        }

        void innerDel(Timer tm, bool removeFromMap)
        {
            tm.delete = true;
            if (tm.container != null)
            {
                tm.container.Remove(tm);
                tm.container = null;
            }
            if (removeFromMap)
            {
                mapSnTimer.Remove(tm.sn);
            }
        }

        int intpow(int n, int m)
        {
            int sum = 1;
            for (int i = 0; i < m; i++)
            {
                sum *= n;
            }
            return sum;
        }

        void innerAdd(int deadline, Timer tm)
        {
            tm.deadline = deadline;
            int delay = Math.Max(0, deadline - now()); // 延时

            // Picks the lowest wheel whose range exceeds the delay, otherwise the top wheel. For
            // example, 3,000 ms fits wheel 0 (under 5,120 ms), while 6,000 ms goes to wheel 1.
            Wheel wl = wheels[wheels.Length - 1];
            for (int i = 0; i < wheels.Length; i++)
            {
                Wheel item = wheels[i];
                if (delay < item.timeRange)
                {
                    wl = item;
                    break;
                }
            }
            wl.add(delay, tm);
        }

        class Wheel
        {
            internal static int dial_scale = 256;
            internal int head;
            internal LinkedList<Timer>[] vecDial;
            internal int dialSize;
            internal int timeRange;
            internal Wheel nextWheel;
            internal int jiffies_msec;

            internal Wheel(int dialSize, int jiffies_msec)
            {
                this.dialSize = dialSize;
                this.jiffies_msec = jiffies_msec;
                this.timeRange = dialSize * dial_scale;
                head = 0;
                vecDial = new LinkedList<Timer>[dial_scale];
                for (int i = 0; i < dial_scale; i++)
                {
                    vecDial[i] = new LinkedList<Timer>();
                }
            }

            // 移动cpu指针
            internal LinkedList<Timer> nextDial()
            {
                // Returns the slot at head and then advances head; tick resets head to 0 once it
                // reaches 256.
                return vecDial[head++];
            }

            // 添加定时器
            internal void add(int delay, Timer tm)
            {
                // The slot offset from head is (delay - (dialSize - 20)) / dialSize. On wheel 0
                // that is delay / 20: with head 10 and delay 100, the timer lands in slot 15 and
                // fires on the sixth jiffy, because the first jiffy takes slot 10. On wheel 1,
                // head 3 and delay 20,000 give (20,000 - 5,100) / 5,120 = 2, so slot 5.
                LinkedList<Timer> dial = vecDial[(head + (delay - (dialSize - jiffies_msec)) / dialSize) % dial_scale];
                dial.AddLast(tm);
                tm.container = dial;
            }
        }

        public void release()
        {
            // The helper can't be used again until init is called, since add and tick both index
            // wheels.
            mapSnTimer.Clear();
            executeTimers.Clear();
            wheels = null;
        }
    }
}
