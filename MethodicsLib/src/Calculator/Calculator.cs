/*
 * Grades one run of samples against its controls and writes text verdicts into a CalculationResult
 * that is already allocated. Calculate checks the negative controls first, then the positive
 * controls, and builds a per-channel, per-mix minimum of the passing positive-control values along
 * the way. If either group has no passing member, it shows a message box and stops, so only the
 * control rows get filled. Otherwise SampleCalc uses that minimum, the channel at vkoChannelNumber
 * and the per-channel limits to label each remaining sample and compute its amounts. Rows match by
 * position: result.SampleResults[i] belongs to parameters.Samples[i].
 */
using MethodicsLib.Calculator.Input;
using System;
using System.Windows;

namespace MethodicsLib.Calculator
{
    public class Calculator
    {
        /// <summary>
        /// Index into parameters.Channels of the channel that is checked separately in both the
        /// negative-control and the sample passes. SampleCalc reads this index directly for every
        /// mix, so Channels needs more than three entries.
        /// </summary>
        private const int vkoChannelNumber = 3;  //номер канала ВКО
        /// <summary>
        /// Largest allowed absolute gap between a sample's vkoChannelNumber value and the
        /// positive-control minimum for the same mix. For example, 28.5 against 24.0 gives a gap of
        /// 4.5, which sets deltaErr.
        /// </summary>
        private const int deltaLimit = 3;

        /// <summary>
        /// result.SampleResults must already hold an entry for each control and used sample, each
        /// with ChannelMixResults of at least Channels.Length * MixesCount slots. Results are
        /// written by index and nothing is allocated here.
        /// </summary>
        public void Calculate(InputParameters parameters, CalculationResult result)
        {
            // Negative names first, then positive ones; SampleCalc uses this combined list to skip
            // every control row.
            string[] fullName = new string[parameters.NceNames.Length + parameters.PceNames.Length];  //массив ФИО строки результатов
            for (int i = 0; i < parameters.NceNames.Length; i++)
            {
                fullName[i] = parameters.NceNames[i];
            }
            for (int i = 0; i < parameters.PceNames.Length; i++)
            {
                fullName[parameters.NceNames.Length + i] = parameters.PceNames[i];
            }

            //________________Ошибочность отрицательных контролей___________________________
            bool errNce = NceErrAndCalc(parameters.Samples, ref result, parameters.NceNames, parameters.OKOsCts, parameters);  //1 пункт алгоритма * если ошибка вывод результата
            //______________________________________________________________________________

            double[] pce = new double[parameters.Channels.Length * parameters.MixesCount];  //минимальное значение положительных контролей
            // Zero marks a slot that has no passing positive control yet. This works because a
            // control with a zero value never passes.
            for (int i = 0; i < pce.Length; i++)
            {
                pce[i] = 0;
            }
            //___________________Ошибочность положительных контролей________________________
            bool errPce = PceErrAndCalc(parameters.Samples, ref result, ref pce, parameters.PceNames, parameters.PKOsCts, parameters);  //2 пункт алгоритма * если ошибка вывод результата
            //______________________________________________________________________________

            bool checkError = true;

            // Both checks have already run, so both dialogs can appear in one call.
            if (errNce)
            {
                MessageBox.Show(string.Format("{0}\n\n{1}", Resources.nceNotFoundText, Resources.controlNotFoundText),
    Resources.errorText, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                checkError = false;
            }
            if (errPce)
            {
                MessageBox.Show(string.Format("{0}\n\n{1}", Resources.pceNotFoundText, Resources.controlNotFoundText),
    Resources.errorText, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                checkError = false;
            }
            if (!checkError)
                return;
            //_____________________________Расчет образцов__________________________________
            SampleCalc(parameters.Samples, ref result, pce, fullName, parameters.SamplesCts, errPce, parameters);
            //______________________________________________________________________________
        }

        //пункт 2 алгоритма
        public static bool PceErrAndCalc(InputSample[] samples, ref CalculationResult result, ref double[] pceArr, string[] pceName, ChannelValue[] pceLimit, InputParameters parameters)
        {
            // Marks each positive-control row as error or OK. A row fails if any channel in any
            // mix is zero or above pceLimit[c]; a NaN limit never trips, because comparisons with
            // NaN are false. Values of passing rows are folded into pceArr as a minimum per slot c
            // * MixesCount + j, so passing rows with 25.1 and 23.4 in one slot leave 23.4. Returns
            // true only when no positive control passed, including when none is present.
            bool errPce = false;
            int goodPceNum = 0;

            //Проверка положительных контролей на ошибочность одновременно с вычислением минимального значения ПЦ
            for (int i = 0; i < samples.Length; i++)
            {
                errPce = false;
                if (IsNameTrue(samples[i].Name, pceName)) //проверка на положительный контроль
                {
                    for (int j = 0; j < parameters.MixesCount; j++)
                    {
                        for (int c = 0; c < parameters.Channels.Length; c++)
                        {
                            if (samples[i].Mixes[j].ChannelValues[c].Value == 0) errPce = true;
                            if (samples[i].Mixes[j].ChannelValues[c].Value > pceLimit[c].Value) errPce = true;
                        }
                    }

                    if (errPce)
                    {
                        result.SampleResults[i].Result = Resources.commentErr;
                    }
                    else
                    {
                        result.SampleResults[i].Result = Resources.commentOK;
                        goodPceNum++;
                        for (int j = 0; j < parameters.MixesCount; j++)
                        {
                            for (int c = 0; c < parameters.Channels.Length; c++)
                            {
                                // The first passing value fills an unset slot as it is; the next
                                // check keeps the smaller value from then on.
                                if (pceArr[c * parameters.MixesCount + j] == 0)
                                    pceArr[c * parameters.MixesCount + j] = samples[i].Mixes[j].ChannelValues[c].Value;
                                if (pceArr[c * parameters.MixesCount + j] > samples[i].Mixes[j].ChannelValues[c].Value)
                                    pceArr[c * parameters.MixesCount + j] = samples[i].Mixes[j].ChannelValues[c].Value;
                            }
                        }
                    }
                }
            }//Цикл по образцам

            // One passing control is enough; failed ones are labeled but left out of pceArr.
            if (goodPceNum > 0) return false;
            else return true;
        }

        //пункт 1 алгоритма
        public static bool NceErrAndCalc(InputSample[] samples, ref CalculationResult result, string[] nceName, ChannelValue[] nceLimit, InputParameters parameters)
        {
            // Labels each negative-control row. At vkoChannelNumber the value must be nonzero and
            // not above nceLimit[c]; every other channel must read exactly zero, or the row is
            // marked with commentContamErr. A limit failure outranks contamination when both
            // occur. Returns true only when no negative control passed.
            bool errNce = false;
            bool contamErr = false;
            int goodNceNum = 0;

            for (int i = 0; i < samples.Length; i++)
            {
                // Both flags restart for each row, so a verdict cannot leak into the next control.
                errNce = false;
                contamErr = false;
                if (IsNameTrue(samples[i].Name, nceName)) //проверка на отрицательный контроль
                {
                    for (int j = 0; j < parameters.MixesCount; j++)
                    {
                        for (int c = 0; c < parameters.Channels.Length; c++)
                        {
                            if (c == vkoChannelNumber)
                            {
                                if (samples[i].Mixes[j].ChannelValues[c].Value == 0) errNce = true;
                                if (samples[i].Mixes[j].ChannelValues[c].Value > nceLimit[c].Value) errNce = true;
                            }
                            else
                            {
                                if (samples[i].Mixes[j].ChannelValues[c].Value != 0) contamErr = true;
                            }
                        }
                    }

                    if (errNce)
                    {
                        result.SampleResults[i].Result = Resources.commentErr;
                    }
                    else if (contamErr)
                    {
                        result.SampleResults[i].Result = Resources.commentContamErr;
                    }
                    else
                    {
                        result.SampleResults[i].Result = Resources.commentOK;
                        goodNceNum++;
                    }
                }
            }//Цикл по образцам

            if (goodNceNum > 0) return false;
            else return true;
        }

        //пункты 3 - 6 алгоритма
        public static void SampleCalc(InputSample[] samples, ref CalculationResult result, double[] pceArr, string[] controlName, ChannelValue[] sampleLimit, bool errPce, InputParameters parameters)
        {
            // Labels every row that is neither a control nor empty, in two passes per sample. The
            // first pass checks the vkoChannelNumber value of each mix for zero, for exceeding the
            // limit, and for drift from the positive-control minimum. The second pass fills
            // ChannelMixResults for the other channels that show a signal and collects their mix
            // signatures. VKO and VKODelta are shared by both passes.
            double VKO = 0;    //Cq ВКО
            double VKODelta = 0; //Min Cq ВКО
            for (int i = 0; i < samples.Length; i++)
            {
                // Control rows and nameless all-zero rows get no Result from this method.
                if (!IsNameTrue(samples[i].Name, controlName) && checkNoEmptySample(samples[i], parameters))   //проверка на образцы
                {
                    bool sampleErr = false;   //ошибочность образца
                    // deltaErr blocks the amount calculation, but unlike sampleErr it does not
                    // make a signal-free sample invalid.
                    bool deltaErr = false;
                    for (int j = 0; j < parameters.MixesCount; j++)
                    {
                        for (int c = 0; c < parameters.Channels.Length; c++)
                        {
                            if (c == vkoChannelNumber)
                            {
                                VKO = samples[i].Mixes[j].ChannelValues[c].Value;
                                VKODelta = pceArr[c * parameters.MixesCount + j];

                                if (VKO == 0) sampleErr = true;

                                if (VKO > sampleLimit[c].Value) sampleErr = true;

                                if (Math.Abs(VKO - VKODelta) > deltaLimit) deltaErr = true;
                            }
                        }
                    }//Цикл по каналам ВКО

                    string line = "";

                    for (int j = 0; j < parameters.MixesCount; j++)
                    {
                        // Reloaded for each mix, so the correction below uses this mix's own value
                        // and not the last one left by the first pass.
                        VKO = samples[i].Mixes[j].ChannelValues[vkoChannelNumber].Value;    //Cq ВКО этой смеси
                        VKODelta = pceArr[vkoChannelNumber * parameters.MixesCount + j];
                        for (int c = 0; c < parameters.Channels.Length; c++)
                        {
                            if (!(c == vkoChannelNumber))
                            {
                                //Конечный результат по каналу
                                double samplePC = samples[i].Mixes[j].ChannelValues[c].Value;    //СCq образца
                                double pcePC = pceArr[c * parameters.MixesCount + j];
                                // A signal counts only when it is nonzero and strictly below
                                // sampleLimit[c]; with a limit of 80, a value of exactly 80 counts
                                // as no signal.
                                if ((samplePC != 0) & (samplePC < sampleLimit[c].Value))
                                {    //Есть сигнал детектирования в канале
                                    // Signatures are joined in channel order, for example "A, B".
                                    line = Apnd(line, parameters.Channels[c].MixesSignature, ",");

                                    // Precedence: a positive-control failure first, then
                                    // sample-level errors, and only then an amount.
                                    if (errPce) //То есть пороговый цикл положительного контроля  отсутствует или больше максимального значения
                                    {
                                        result.SampleResults[i].ChannelMixResults[c * parameters.MixesCount + j] = Resources.commentErr;
                                    }
                                    else if (deltaErr || sampleErr)
                                    {
                                        result.SampleResults[i].ChannelMixResults[c * parameters.MixesCount + j] = Resources.commentErrIC;
                                    }
                                    else
                                    {
                                        // PKOs[c] is divided by 2 raised to the sample's value
                                        // minus the control minimum, less the same difference at
                                        // vkoChannelNumber. For example, PKOs 7500, samplePC 27,
                                        // pcePC 25, and VKO and VKODelta both 24 give 7500 / 2^2 =
                                        // 1875.
                                        double HUC = parameters.PKOs[c].Value / Math.Pow(2, samplePC - pcePC - (VKO - VKODelta)); //расчет начального количества копий ЦНК
                                        // An out-of-range amount shows the bound instead; 1875
                                        // against a minimum of 2000 prints "< 2E+03".
                                        if ((HUC < parameters.MinLinearRange[c].Value))
                                        {
                                            result.SampleResults[i].ChannelMixResults[c * parameters.MixesCount + j] = String.Format("< {0:0.##E+00}",
                                                parameters.MinLinearRange[c].Value);
                                        }
                                        else if (HUC > parameters.MaxLinearRange[c].Value)
                                        {
                                            result.SampleResults[i].ChannelMixResults[c * parameters.MixesCount + j] = String.Format("> {0:0.##E+00}",
                                                parameters.MaxLinearRange[c].Value);
                                        }
                                        else
                                        {
                                            // Rounded to a whole number, then printed with at most
                                            // two decimals in the mantissa, so 7500 prints
                                            // "7.5E+03".
                                            result.SampleResults[i].ChannelMixResults[c * parameters.MixesCount + j] = (Math.Round(HUC, 0)).ToString("0.##E+00");
                                        }
                                    }
                                }
                            }
                        }
                    }//Цикл по каналам

                    // With no signal in any channel, the verdict depends only on sampleErr and
                    // errPce.
                    if (line == "")
                    {
                        if (sampleErr || errPce) result.SampleResults[i].Result = Resources.commentSampleResultInvalid;
                        else result.SampleResults[i].Result = Resources.commentSampleResultNegative;
                    }
                    else result.SampleResults[i].Result = Resources.commentSampleResultFirstTitle + line;
                }
            }//Цикл по Образцам
        }

        /// <summary>
        /// True when the upper-cased sample name exactly equals any entry, so entries must already
        /// be upper case to match. A null name or an empty list gives false. ToUpper uses the
        /// current culture.
        /// </summary>
        public static bool IsNameTrue(string nameSample, string[] nameArr)
        {
            bool check = false;
            for (int j = 0; j < nameArr.Length; j++)
            {
                if ((nameSample != null) && (nameSample.ToUpper() == nameArr[j])) check = true;
            }
            return check;
        }

        /// <summary>
        /// Joins with the separator plus a space, so Apnd("A", "B", ",") gives "A, B". A null or
        /// empty current string returns the addition alone.
        /// </summary>
        public static string Apnd(string myWorkString, string myAdd, string mySeparator)
        {
            string retRes;
            if ((myWorkString == null) | (myWorkString == ""))
            {
                retRes = myAdd;
            }
            else
            {
                retRes = myWorkString + mySeparator + " " + myAdd;
            }
            return retRes;
        }

        /// <summary>
        /// A row counts as used when it has a non-empty name or any nonzero value in any mix; only
        /// a nameless, all-zero row returns false.
        /// </summary>
        public static bool checkNoEmptySample(InputSample sample, InputParameters parameters)
        {
            bool check = false;
            if (!(sample.Name == "" | sample.Name == null)) check = true;
            for (int j = 0; j < parameters.MixesCount; j++)
            {
                for (int c = 0; c < parameters.Channels.Length; c++)
                {
                    if (!(sample.Mixes[j].ChannelValues[c].Value == 0)) check = true;
                }
            }

            return check;
        }


    }
}
