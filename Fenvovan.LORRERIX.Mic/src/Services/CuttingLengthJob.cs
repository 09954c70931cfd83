/*
 * Measures how far a cumulative cutting-length reading grows during a job: the first reading is
 * the baseline, and the length is the highest later reading minus it.
 */
using System;
using Fenvovan.LORRERIX.Mic.Dto;

namespace Fenvovan.LORRERIX.Mic.Services
{
    public class CuttingLengthJob
    {
        /// <summary>
        /// NaN marks that no reading has arrived yet; both fields are set together on the first
        /// message.
        /// </summary>
        double _startCuttingLength = double.NaN;
        double _maxCuttingLength = double.NaN;

        public double CuttingLength
        {
            get
            {
                if (!double.IsNaN(_startCuttingLength))
                {
                    return _maxCuttingLength - _startCuttingLength;
                }
                else
                {
                    // Before any reading, the length is 0 rather than NaN. Because the maximum
                    // starts at the baseline, the length is never negative.
                    return 0;
                }
            }
        }

        public void ProcessMessage(double cuttingLength)
        {
            if (double.IsNaN(_startCuttingLength))
            {
                _startCuttingLength = cuttingLength;
                _maxCuttingLength = cuttingLength;
            }
            else
            {
                // The stored maximum keeps the highest reading so far. Example: start 100,
                // readings 150 then 120 give a length of 50.
                _maxCuttingLength = Math.Max(_maxCuttingLength, cuttingLength);
            }
        }
    }

}
