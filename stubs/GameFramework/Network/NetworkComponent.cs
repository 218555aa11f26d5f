// Stand-in for the game framework's network component (written from its callers in src/).
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.Event;
using GameFramework.Network;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// Owns the network channels; its Update polls them (receive, handlers, heartbeats) and every
    /// network event goes through the event component's Fire.
    /// </summary>
    public sealed class NetworkComponent : GameFrameworkComponent
    {
        private readonly Dictionary<string, NetworkChannel> mChannels = new Dictionary<string, NetworkChannel>(StringComparer.Ordinal);
        private readonly List<NetworkChannel> mUpdating = new List<NetworkChannel>();

        public bool HasNetworkChannel(string name)
        {
            return mChannels.ContainsKey(name ?? string.Empty);
        }

        public INetworkChannel GetNetworkChannel(string name)
        {
            NetworkChannel channel;
            return mChannels.TryGetValue(name ?? string.Empty, out channel) ? channel : null;
        }

        public INetworkChannel CreateNetworkChannel(string name, ServiceType serviceType, INetworkChannelHelper networkChannelHelper)
        {
            if (networkChannelHelper == null)
            {
                throw new ArgumentNullException("networkChannelHelper");
            }

            name = name ?? string.Empty;
            if (mChannels.ContainsKey(name))
            {
                // A duplicate name throws InvalidOperationException here. The framework throws its
                // GameFrameworkException instead.
                throw new InvalidOperationException("Network channel '" + name + "' already exists.");
            }

            NetworkChannel channel = new NetworkChannel(this, name, serviceType, networkChannelHelper);
            mChannels.Add(name, channel);
            networkChannelHelper.Initialize(channel);
            return channel;
        }

        public bool DestroyNetworkChannel(string name)
        {
            NetworkChannel channel;
            if (!mChannels.TryGetValue(name ?? string.Empty, out channel))
            {
                return false;
            }

            mChannels.Remove(channel.Name);
            channel.Close();
            channel.Helper.Shutdown();
            return true;
        }

        internal void Fire(GameEventArgs e)
        {
            EventComponent eventComponent = GameEntry.GetComponent<EventComponent>();
            if (eventComponent != null)
            {
                eventComponent.Fire(this, e);
            }
            else
            {
                ReferencePool.Release(e);
            }
        }

        private void Update()
        {
            mUpdating.Clear();
            mUpdating.AddRange(mChannels.Values);
            foreach (NetworkChannel channel in mUpdating)
            {
                NetworkChannel current;
                if (mChannels.TryGetValue(channel.Name, out current) && current == channel)
                {
                    channel.Update(Time.unscaledDeltaTime);
                }
            }

            mUpdating.Clear();
        }

        protected override void OnDestroy()
        {
            mUpdating.Clear();
            mUpdating.AddRange(mChannels.Values);
            foreach (NetworkChannel channel in mUpdating)
            {
                DestroyNetworkChannel(channel.Name);
            }

            mUpdating.Clear();
            base.OnDestroy();
        }
    }
}
