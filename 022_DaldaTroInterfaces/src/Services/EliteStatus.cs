/*
 * Holds an account's state: login, tokens, three unsigned device counters and an anonymous flag.
 * The constructor starts it anonymous, with empty strings, zero counts and a fresh token set.
 */
using System;

namespace DaldaTro.Interfaces.Services
{
    public class EliteStatus
    {
        public EliteTokens Tokens { get; set; }
        public String Login { get; set; }
        public UInt32 DevMax { get; set; }
        public UInt32 DevMaxPremium { get; set; }
        public UInt32 DevMaxUsed { get; set; }
        public Boolean IsAnonymous { get; set; }

        public EliteStatus()
        {
            Login = "";
            DevMax = 0;
            DevMaxPremium = 0;
            DevMaxUsed = 0;
            IsAnonymous = true;
            Tokens = new EliteTokens();
        }
    }
}
