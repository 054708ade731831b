namespace Drabezo.TorveNo.BusinessLayer.Automation
{
    using System;
    using System.Collections.Concurrent;
    using System.Threading.Tasks;

    /// <summary>
    /// Routes inbound lines for the reactivation agent: STOP opt-out keywords first,
    /// then the open thread of the sender. A cheap no-op when the module is off.
    /// </summary>
    public static class AgentRouter
    {
        private static readonly string[] StopWords = new string[] { "STOP", "STOPP", "ARRET", "ARRÊT", "UNSUBSCRIBE", "UITSCHRIJVEN", "DESABONNER", "DÉSABONNER", "ABMELDEN" };

        /// <summary>
        /// Quick-reply "no" answers, normalized without trailing . and !. Treated as a decline outcome
        /// without calling the AI.
        /// </summary>
        private static readonly string[] DeclineReplies = new string[] { "NEE, BEDANKT", "NON, MERCI", "NO, THANKS", "NEIN, DANKE" };

        /// <summary>
        /// Unanswered inbound lines on one thread are collected for this long before the AI is called
        /// once for all of them — people often send several short lines in a row.
        /// </summary>
        private const int DebounceMs = 4000;

        /// <summary>
        /// Accumulates the lines of one thread: at most one AI round runs per
        /// thread, new lines only extend the pending batch.
        /// </summary>
        private sealed class ThreadQueue
        {
            public readonly object Lock = new object();

            public bool Busy;

            public readonly System.Text.StringBuilder Pending = new System.Text.StringBuilder();
        }

        private static readonly ConcurrentDictionary<int, ThreadQueue> sQueues = new ConcurrentDictionary<int, ThreadQueue>();

        public static void TryHandle(ConnectedUser aConnectedUser, int aOwnerId, AgentChannel aChannel, string aFrom, string aText, int? aMemberId)
        {
            if (aConnectedUser == null || string.IsNullOrWhiteSpace(aFrom))
            {
                return;
            }

            if (!AutomationFactory.IsModuleEnabled(aConnectedUser))
            {
                return;
            }

            // The work runs in the background so the inbound caller returns at once; errors are
            // logged because nothing awaits this task.
            Task.Run(async delegate
            {
                try
                {
                    await HandleAsync(aConnectedUser, aOwnerId, aChannel, aFrom, aText ?? "", aMemberId);
                }
                catch (Exception lEx)
                {
                    aConnectedUser.InsertLoggingError(lEx, false, "TryHandle", "AgentRouter " + aFrom);
                }
            });
        }

        private static async Task HandleAsync(ConnectedUser aConnectedUser, int aOwnerId, AgentChannel aChannel, string aFrom, string aText, int? aMemberId)
        {
            AgentThreadStore lStore = new AgentThreadStore(aConnectedUser);
            string lAddress = AgentThreadStore.NormalizeAddress(aFrom);
            // Addresses shorter than four characters after normalizing are ignored as unusable
            // senders.
            if (lAddress.Length < 4)
            {
                return;
            }

            // keyword opt-out first
            AgentThread lActive = lStore.FindActive(aOwnerId, lAddress);
            // STOP is checked before the open-thread test so an opt-out is recorded even without
            // an active thread, falling back to the given owner when none is found.
            if (IsStopKeyword(aText))
            {
                int lVendorId = lActive?.OwnerId ?? aOwnerId;
                if (lVendorId > 0)
                {
                    lStore.OptOut(lVendorId, lAddress, AgentChannel.All, lActive?.MemberId ?? aMemberId, "STOP keyword");
                }

                if (lActive != null && lActive.IsOpen)
                {
                    ReactivationAgent lStopAgent = new ReactivationAgent(aConnectedUser);
                    lStore.TouchInbound(lActive);
                    lStore.Close(lActive, AgentOutcome.OptedOut, "STOP keyword");
                    lStopAgent.SendSystemLine(lActive, AgentChannelSender.OptOutConfirmation(lStopAgent.LanguageOf(lActive)));
                }

                return;
            }

            if (lActive == null || !lActive.IsOpen)
            {
                return;
            }

            // A zero channel means the inbound source did not say; only a known, different channel
            // replaces the thread's channel so replies go back the same way.
            if (aChannel != 0 && aChannel != lActive.Channel)
            {
                lActive.Channel = aChannel;
            }

            lStore.TouchInbound(lActive);

            // A quick "no thanks" closes the thread directly and never reaches the batch, so it
            // costs no AI round.
            if (IsDeclineReply(aText))
            {
                ReactivationAgent lDeclineAgent = new ReactivationAgent(aConnectedUser);
                lStore.Close(lActive, AgentOutcome.Declined, "Quick reply: no thanks");
                lDeclineAgent.SendSystemLine(lActive, AgentChannelSender.DeclineThanks(lDeclineAgent.LanguageOf(lActive)));
                return;
            }

            await HandleBatchedAsync(aConnectedUser, lStore, lActive.ThreadId, aText.Trim());
        }

        /// <summary>
        /// Adds the line to the pending batch of the thread and, when no round is running, waits
        /// <see cref="DebounceMs"/> for further lines before calling the AI once for all of them.
        /// </summary>
        private static async Task HandleBatchedAsync(ConnectedUser aConnectedUser, AgentThreadStore aStore, int aThreadId, string aText)
        {
            ThreadQueue lQueue = sQueues.GetOrAdd(aThreadId, delegate
            {
                return new ThreadQueue();
            });

            lock (lQueue.Lock)
            {
                if (lQueue.Pending.Length > 0)
                {
                    lQueue.Pending.Append('\n');
                }

                lQueue.Pending.Append(aText);

                // A round is already running for this thread; it will pick this line up in its
                // next pass, so only the first caller of a burst enters the loop below.
                if (lQueue.Busy)
                {
                    return;
                }

                lQueue.Busy = true;
            }

            bool lReleased = false;
            try
            {
                while (true)
                {
                    await Task.Delay(DebounceMs);

                    string lText;
                    lock (lQueue.Lock)
                    {
                        lText = lQueue.Pending.ToString().Trim();
                        lQueue.Pending.Clear();
                        if (lText.Length == 0)
                        {
                            lQueue.Busy = false;
                            // Removing the queue once idle keeps the dictionary from growing with
                            // every thread; a later line simply creates a fresh queue.
                            sQueues.TryRemove(aThreadId, out _);
                            lReleased = true;
                            return;
                        }
                    }

                    AgentThread lThread = aStore.Get(aThreadId);
                    // The thread may have been closed by STOP or a decline while the batch waited;
                    // the pending text is then discarded without an AI call.
                    if (lThread == null || !lThread.IsOpen)
                    {
                        lock (lQueue.Lock)
                        {
                            lQueue.Pending.Clear();
                            lQueue.Busy = false;
                            sQueues.TryRemove(aThreadId, out _);
                            lReleased = true;
                            return;
                        }
                    }

                    await new ReactivationAgent(aConnectedUser).HandleInboundAsync(lThread, lText);

                    lock (lQueue.Lock)
                    {
                        // Lines that arrived during the AI call start another debounce pass; only
                        // an empty batch releases the thread, so no line is left unanswered.
                        if (lQueue.Pending.Length == 0)
                        {
                            lQueue.Busy = false;
                            sQueues.TryRemove(aThreadId, out _);
                            lReleased = true;
                            return;
                        }
                    }
                }
            }
            finally
            {
                if (!lReleased)
                {
                    // an unexpected error would otherwise wedge the thread: later lines would only
                    // queue up and never get a reply
                    lock (lQueue.Lock)
                    {
                        lQueue.Busy = false;
                        sQueues.TryRemove(aThreadId, out _);
                        if (lQueue.Pending.Length > 0)
                        {
                            aConnectedUser.InsertLoggingError("Reactivation agent: a reply was dropped after an error on thread " + aThreadId + ": " + lQueue.Pending, "AgentRouter");
                        }
                    }
                }
            }
        }

        public static bool IsStopKeyword(string aText)
        {
            // Trailing dots and exclamation marks are dropped and case is ignored, so "stop!" and
            // "Stop." match, but extra words such as "stop please" do not.
            string lNormalized = (aText ?? "").Trim().TrimEnd('.', '!').ToUpperInvariant();
            return Array.IndexOf(StopWords, lNormalized) >= 0;
        }

        private static bool IsDeclineReply(string aText)
        {
            string lNormalized = (aText ?? "").Trim().TrimEnd('.', '!').ToUpperInvariant();
            return Array.IndexOf(DeclineReplies, lNormalized) >= 0;
        }
    }
}
