/*
 * Polls a PLC process-data symbol into a multi-slot byte buffer, works out which properties
 * changed since the previous read, and hands each snapshot to a callback. Derived classes supply
 * Connect, Read, PdcRead and symbol-change detection. Init must run after PdcRead is set and
 * before any step, because it creates AdsStream and the reusable change list. EvaluateInLoop
 * starts an AdsConnectorThread that calls EvaluateStep repeatedly until Stop or Dispose ends it,
 * while SimulateInLoop replays recorded byte arrays from a file store. The change list, lastCall
 * and the reload flag are shared between the polling thread and the replay path.
 */
using System;
using System.Threading;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector.AdsInterface;
using Fenvovan.LORRERIX.DataAcquiring.AdsConnector.GlobalControl;
using Fenvovan.LORRERIX.DataAcquiring.Monitoring;
using Fenvovan.LORRERIX.DataAcquiring.DB;

namespace Fenvovan.LORRERIX.DataAcquiring.AdsConnector
{
    public abstract class AdsConnectorAbstract : IAdsConnector, IDisposable
    {
        public abstract void Connect();
        /// <summary>
        /// Reused on every step: the first changesCount entries are the changed properties,
        /// followed by a null when there is room. The same array object goes to every callback, so
        /// its contents change on the next step.
        /// </summary>
        private PlcProperty[] bufferChanges;
        private int changesCount;

        public abstract BufferedAdsStream Read(IAdsSymbol symbol);

        public abstract IProcDataConnector ProcDataConnector { get; }

        public IAdsSymbol PdcRead { get; protected set; }
        private bool _reloadNeeded = false;
        public BufferedAdsStream AdsStream;
        private AdsConnectorThread _thread;

        private readonly Action<string> ErrorAction;
        private readonly IAlarm[] CheckAlarms;
        private DateTime lastCall = DateTime.UtcNow;
        private IFileDb<byte[]> _fileReadDb;

        public bool Active
        {
            get
            {
                // Copied to a local so that a concurrent Stop, which nulls the field, cannot cause
                // a null dereference between the check and the call.
                var thread = _thread;
                return thread != null && thread.IsAlive();
            }
        }

        public bool ReloadNeeded
        {
            get { return _reloadNeeded; }
        }

        public AdsConnectorAbstract(IAlarm[] checkAlarms, Action<string> errorAction)
        {
            CheckAlarms = checkAlarms;
            ErrorAction = errorAction;
        }

        public void Init(int bufferCount)
        {
            var reverseIndex = PdcRead.ReverseIndex;
            // At least two slots, because change detection compares the current slot against the
            // previous one.
            bufferCount = Math.Max(bufferCount, 2);
            int maxIndexOffse = reverseIndex.Length;
            AdsStream = new BufferedAdsStream(reverseIndex, bufferCount);
            // Holds one entry per byte of the reverse index, which bounds the list, since at most
            // one property is recorded per byte.
            bufferChanges = new PlcProperty[maxIndexOffse];
        }

        public abstract bool IsDebug { get; }

        public abstract bool SymbolsInfoChanged();

        private bool Evaluate()
        {
            var pdcRead = PdcRead;

            // The return value of Read is discarded; change detection below reads AdsStream.Buffer
            // directly.
            Read(pdcRead);
            ChangedIndexes(out changesCount, pdcRead.ReverseIndex);
            if (changesCount > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Walks the current and previous slots byte by byte, with ReverseIndex mapping each byte
        /// position to the property that covers it. On the first differing byte of a property, that
        /// property is considered once, and the scan then jumps past the property's remaining
        /// bytes.
        /// </summary>
        private PlcProperty[] ChangedIndexes(out int count, PlcProperty[] reverseIndex)
        {
            int j = 0;
            var maxIndex = reverseIndex.Length;
            var buffer = AdsStream.Buffer;
            var currentBufferIndex = AdsStream.CurrentIndex;
            var previousBufferIndex = AdsStream.PreviousIndex;
            for (int idx = 0; idx < maxIndex; idx++)
            {
                // Both slots start at their own offset in one flat buffer. For example, with
                // CurrentIndex 200 and PreviousIndex 100, data byte 5 is compared at buffer[205]
                // against buffer[105].
                var bufferPosition = currentBufferIndex + idx;
                var bufferPositionOld = previousBufferIndex + idx;
                if (buffer[bufferPosition] != buffer[bufferPositionOld])
                {
                    var pdcVarType = reverseIndex[idx];
                    var stringOffset = currentBufferIndex + pdcVarType.Offset;
                    var maximum = pdcVarType.Size;

                    if (pdcVarType.IsString)
                    {
                        // Searches for the terminating zero within the property's Size bytes in
                        // the current slot; if the result stays -1, no terminator was found and
                        // the string change is not reported.
                        int foundStringTerm = -1;
                        for (int i = 0; i < maximum; i++)
                        {
                            if (buffer[stringOffset + i] == 0)
                            {
                                foundStringTerm = i;
                                break;
                            }
                        }

                        // Counts a string only when the changed byte lies at or before the
                        // terminator, so edits in the unused tail are ignored. For Offset 20, Size
                        // 8 and a terminator at position 2, a change at byte 21 counts, but one at
                        // byte 25 does not, because 25-20=5 > 2.
                        if (foundStringTerm != -1 && idx - pdcVarType.Offset <= foundStringTerm) // only take the TwinCat string variablex
                        {
                            bufferChanges[j++] = pdcVarType;
                        }
                    }
                    else
                    {
                        bufferChanges[j++] = pdcVarType;
                    }
                    // Jumps to the property's last byte so that the loop increment resumes at the
                    // next property. For example, Offset 10 and Size 4 set idx to 13, and the scan
                    // continues at 14; ignored strings skip their remaining bytes the same way.
                    idx = pdcVarType.Offset + maximum - 1;
                }
            }
            count = j;
            // The null marks the end of the valid entries, because leftovers from an earlier step
            // with more changes remain in the array beyond count.
            if (count < bufferChanges.Length)
                bufferChanges[count] = null;
            return bufferChanges;
        }

        public void EvaluateInLoop(int cycleTimeInMils, int cycleTimeAdsErrorInMils, Action<AdsConnectorCallbackAttributeType> callback)
        {
            // Allows only one polling thread per connector; once Stop clears _thread, a new loop
            // can be started.
            if (_thread != null)
            {
                throw new Exception("Allready running");
            }
            _thread = new AdsConnectorThread(cycleTimeInMils, cycleTimeAdsErrorInMils, this, callback);
        }

        public void SimulateInLoop(int cycleTimeInMills, int cycleTimeAdsErrorInMils, Action<AdsConnectorCallbackAttributeType> callback, IFileDb<byte[]> fileReadDb, bool sync = false)
        {
            _fileReadDb = fileReadDb;
            // Sync mode replays every remaining record on the caller's thread and returns without
            // starting a thread.
            if (sync)
            {
                while (fileReadDb.HasNext())
                {
                    Timer_SimulateElapsed(callback);
                }
                return;
            }

            if (_thread != null)
            {
                throw new Exception("Allready running");
            }
            // Without sync, this starts the same polling thread as EvaluateInLoop, and that thread
            // runs EvaluateStep.
            _thread = new AdsConnectorThread(cycleTimeInMills, cycleTimeAdsErrorInMils, this, callback);
        }

        /// <summary>
        /// Builds a payload from the next stored record that is always flagged as changed and
        /// carries the change list in its current state. Callback exceptions are reported through
        /// ErrorAction and not rethrown, so replay continues.
        /// </summary>
        private void Timer_SimulateElapsed(Action<AdsConnectorCallbackAttributeType> callback)
        {
            var date = DateTime.UtcNow;
            var duration = date - lastCall;
            lastCall = date;
            var x = new AdsConnectorCallbackAttributeType
            {
                Changed = true,
                Duration = duration,
                Timestamp = date,
                ChangedVariables = bufferChanges,
                BinaryData = _fileReadDb.ReadNext()
            };
            try
            {
                callback(x);
            }
            catch (Exception ex)
            {
                ErrorAction(ex.ToString());
            }
        }
        
        public Exception EvaluateStep(Action<AdsConnectorCallbackAttributeType> callback)
        {
            // If another thread is already inside a step, the call returns null at once without
            // evaluating, and the polling loop treats that as success.
            if (Monitor.TryEnter(this))
            {
                for (int i = 0; i < CheckAlarms.Length; i++)
                {
                    // Every raised alarm is reported. The first fatal one stops the polling thread
                    // and ends the alarm scan, yet the rest of this step still runs.
                    if (CheckAlarms[i].IsAlarm())
                    {
                        ErrorAction("Alarm was invoked");
                        if (CheckAlarms[i].IsFatal)
                        {
                            Stop();
                            break;
                        }
                    }
                }
                try
                {
                    // The flag is only ever OR-ed, so once a symbol change is seen, every later
                    // payload reports ReloadNeeded.
                    _reloadNeeded |= SymbolsInfoChanged();
                    var date = DateTime.UtcNow;
                    // Measured from the previous step or replayed record, since both of them
                    // update lastCall.
                    var duration = date - lastCall;
                    lastCall = date;
                    bool changed = Evaluate();
                    var datatoUpload = default(byte[]);
                    // Locks the stream so that GetCachedData on another thread does not read it
                    // while the segment is taken.
                    lock (AdsStream)
                    {
                        datatoUpload = AdsStream.GetArraySegment();
                    }
                    var x = new AdsConnectorCallbackAttributeType
                    {
                        Changed = changed,
                        Duration = duration,
                        Timestamp = date,
                        ChangedVariables = bufferChanges,
                        BinaryData = datatoUpload,
                        ReloadNeeded = this._reloadNeeded
                    };
                    callback(x);
                }
                catch (Exception ex)
                {
                    ErrorAction(ex.ToString());
                    // Returning the exception makes the polling thread wait StepTimeAdsErrorMs
                    // instead of StepTimeMs before the next step.
                    return ex;
                }
                finally
                {
                    // Released in finally, so a failing Read or callback never leaves the
                    // connector locked for later steps.
                    Monitor.Exit(this);
                }
            }
            return null;

        }

        public void Stop()
        {
            if (_thread != null)
            {
                // Waits for the loop to finish unless called from the loop thread itself, for
                // example through a fatal alarm; in that case the loop ends after its current
                // wait.
                _thread.StopAndJoin();
                _thread = null;
            }
        }

        public byte[] GetCachedData()
        {
            lock (AdsStream)
            {
                return AdsStream.GetTotalData();
            }
        }

        #region Dispose
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Stops the polling thread before the stream is disposed.
            if (_thread != null)
            {
                _thread.StopAndJoin();
            }
            if (AdsStream != null)
            {
                AdsStream.Dispose();
                AdsStream = null;
            }
            _thread = null;
        }
        #endregion
    }
}
