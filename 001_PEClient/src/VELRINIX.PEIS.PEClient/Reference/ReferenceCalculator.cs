/*
 * Judges one result value against reference records held in memory and reports it as in range,
 * above or below a range, positive, weakly positive or a panic value. Calculate first picks a
 * reference record with GetItemRef, filtering by item, age in hours and sex. It then passes that
 * record and the raw value to CalResNote. CalResNote parses the value and the record's bound
 * strings into decimals, sets flags on a ReferenceCalculateJudgedResult, and finally calls
 * GetJudgedValue, which can also set IsPanicValue. GetItemSpec uses the same held lists for a
 * separate lookup of spec records with device fallbacks.
 */
using VELRINIX.PEIS.Core.Entities.LisDict;
using NE.Common;
using System;
using System.Collections.Generic;

namespace VELRINIX.PEIS.PEClient.Reference
{

    /// <summary>
    /// Holds the spec and reference lists given at construction and answers every lookup by
    /// scanning them. No index or cache is built, so each search costs one pass over the list.
    /// </summary>
    public class ReferenceCalculator
    {
        /// <summary>
        /// Searched with FindAll by GetItemSpec. The caller's list object is kept rather than
        /// copied, so later changes to it are seen by lookups.
        /// </summary>
        List<LisDictItemSpec> ItemsSpec;
        /// <summary>
        /// Scanned in full by GetItemRef on each call; a null list makes that foreach throw
        /// NullReferenceException.
        /// </summary>
        List<LisDictItemRef> ItemsRef;

        public ReferenceCalculator(List<LisDictItemSpec> allItemSpec, List<LisDictItemRef> allItemsRef)
        {
            ItemsSpec = allItemSpec;
            ItemsRef = allItemsRef;
        }

        /// <summary>
        /// For a blank value only the reference lookup runs. The returned result carries Arg and
        /// Reference but keeps the unjudged JudgedResult made by its constructor, whose
        /// GetJudgedValue gives -1.
        /// </summary>
        public ReferenceCalculateResult Calculate(ReferenceCalculateArg arg)
        {
            ReferenceCalculateResult result = new ReferenceCalculateResult();
            result.Arg = arg;

            LisDictItemRef reference = null;
            // AgeHour goes in as GetItemRef's age, so -1 accepts every age range. Reference may be
            // null when no record matches, and CalResNote then returns an unjudged result.
            reference = GetItemRef(arg.ItemID, arg.Sex, arg.AgeHour);
            result.Reference = reference;

            // IsNullOrEmpty alone would let " " through. The Trim check also stops whitespace-only
            // values, so CalResNote always receives a non-empty string.
            if (String.IsNullOrEmpty(arg.Value) || arg.Value.Trim() == String.Empty)
            {
                return result;
            }

            result.JudgedResult = CalResNote(result.Reference, arg.Value);
            return result;
        }

        /// <summary>
        /// Takes one of two paths. When the value parses as a number, each bound string of itemRef
        /// is parsed and compared with it. Otherwise the value is matched as text against the
        /// comma-separated keys and a few positive markers. Either way the flags then go through
        /// GetJudgedValue.
        /// </summary>
        private ReferenceCalculateJudgedResult CalResNote(LisDictItemRef itemRef, string value)
        {
            ReferenceCalculateJudgedResult result = new ReferenceCalculateJudgedResult();

            if (itemRef == null)
            {
                return result;
            }


            // Nudge added to a value written as a strict inequality so it lands just past its
            // number. For example, ">5" becomes 5.00000001, so an upper bound of 5 flags it as
            // higher, and "<5" becomes 4.99999999.
            decimal tempAdded = 0;
            if (!String.IsNullOrEmpty(value))
            {
                // The two-character forms are tested before the one-character ones so that ">="
                // and "<=" are not read as strict. Replace removes every occurrence of the sign,
                // not only the leading one.
                if (value.StartsWith(">=") || value.StartsWith("≥"))
                {
                    value = value.Replace(">=", "").Replace("≥", "");
                }
                else if (value.StartsWith(">") || value.StartsWith("〉"))
                {
                    value = value.Replace(">", "").Replace("〉", "");
                    tempAdded = 0.00000001M;
                }
                else if (value.StartsWith("<=") || value.StartsWith("≤"))
                {
                    value = value.Replace("<=", "").Replace("≤", "");
                }
                else if (value.StartsWith("<") || value.StartsWith("〈"))
                {
                    tempAdded = -0.00000001M;
                    value = value.Replace("<", "").Replace("〈", "");
                }
            }

            decimal tmpValue;
            decimal? value2 = null;

            // Strings containing "+" skip the decimal parse, because decimal.TryParse accepts a
            // trailing sign and would read "2+" as 2. Such text goes on to the exponent branches
            // or to the text judgement below.
            if (!value.Contains("+") && decimal.TryParse(value, out tmpValue))
            {
                value2 = tmpValue;
            }
            else if (!String.IsNullOrEmpty(value) && value.ToLower().Contains("e"))
            {
                // decimal.TryParse rejects exponents such as "1.2E3", so those are read as a
                // double instead. The cast to decimal throws OverflowException for magnitudes
                // beyond decimal's range.
                double tmpValue2;
                if (double.TryParse(value, out tmpValue2))
                {
                    value2 = (decimal)tmpValue2;
                }
            }
            else if (!String.IsNullOrEmpty(value) && value.ToLower().Contains("×10^"))
            {
                double tmpValue3;
                // Rebuilds "3.5×10^9" as "3.5E9" from the text before '×', then "E", then the text
                // after '^'. It then parses that as a double, giving 3500000000.
                if (double.TryParse(value.Remove(value.ToLower().IndexOf('×')) + "E" + value.Remove(0, value.IndexOf('^') + 1), out tmpValue3))
                {
                    value2 = (decimal)tmpValue3;
                }
            }
            // From here on, every bound is parsed the same way: as a plain decimal, or else as a
            // double when the text contains "e". A bound that fails to parse stays null and is
            // ignored in the comparisons.
            if (value2 != null)
            {
                if (tempAdded != 0)
                {
                    value2 = value2 + tempAdded;
                }
                // U and L hold the reference range, PanU and PanL the panic limits, and MaxL and
                // MinL the outer limits. PosKey is a number above the value that makes it
                // positive, and CriKey a number below the value that makes it positive.
                decimal? itemRefU = null;
                decimal? itemRefL = null;
                decimal? itemRefPanU = null;
                decimal? itemRefPanL = null;
                decimal? itemRefMaxL = null;
                decimal? itemRefMinL = null;
                decimal? itemRefPosKey = null;
                decimal? itemRefCriKey = null;

                //≤20 是阳性
                if (!String.IsNullOrEmpty(itemRef.itm_pos_key))
                {
                    // For "<=20" the key becomes 20.000000000001, so a value of exactly 20 is
                    // still below it and positive. For "<20" the added 1e-12 is taken off again,
                    // leaving 20, so a value of 20 is not positive. A key that needs the double
                    // fallback gets no nudge.
                    if (itemRef.itm_pos_key.Contains("<") || itemRef.itm_pos_key.Contains("<="))
                    {
                        string tmpPosKeyStr = itemRef.itm_pos_key.Replace("<=", "").Replace("<", "");
                        if (decimal.TryParse(tmpPosKeyStr, out tmpValue))
                        {
                            itemRefPosKey = tmpValue + 0.000000000001M;
                            if (!itemRef.itm_pos_key.Contains("<="))
                            {
                                itemRefPosKey = itemRefPosKey - 0.000000000001M;
                            }
                        }
                        else
                        {
                            double tmpValue2;
                            if (double.TryParse(tmpPosKeyStr, out tmpValue2))
                            {
                                itemRefPosKey = (decimal)tmpValue2;
                            }
                        }
                    }
                }

                // Only a key with no comparison sign parses here. That case is overwritten further
                // down, where a plain number becomes CriKey and PosKey is cleared.
                if (decimal.TryParse(itemRef.itm_pos_key, out tmpValue))
                {
                    itemRefPosKey = tmpValue;
                }
                else if (!String.IsNullOrEmpty(itemRef.itm_pos_key) && itemRef.itm_pos_key.ToLower().Contains("e"))
                {
                    double tmpValue2;
                    if (double.TryParse(itemRef.itm_pos_key, out tmpValue2))
                    {
                        itemRefPosKey = (decimal)tmpValue2;
                    }
                }

                //≥20 是阳性
                if (!String.IsNullOrEmpty(itemRef.itm_pos_key))
                {
                    // For ">=20" the key becomes 19.999999999999, so a value of 20 exceeds it and
                    // is positive. For ">20" the key stays 20, so 20 is not positive. A key
                    // holding both "<" and ">" sets both PosKey and CriKey.
                    if (itemRef.itm_pos_key.Contains(">") || itemRef.itm_pos_key.Contains(">="))
                    {
                        string tmpPosKeyStr = itemRef.itm_pos_key.Replace(">=", "").Replace(">", "");
                        if (decimal.TryParse(tmpPosKeyStr, out tmpValue))
                        {
                            itemRefCriKey = tmpValue - 0.000000000001M;
                            if (!itemRef.itm_pos_key.Contains(">="))
                            {
                                itemRefCriKey = itemRefCriKey + 0.000000000001M;
                            }
                        }
                        else
                        {
                            double tmpValue2;
                            if (double.TryParse(tmpPosKeyStr, out tmpValue2))
                            {
                                itemRefCriKey = (decimal)tmpValue2;
                            }
                        }
                    }
                }

                //纯数字的阳性关键字：高于它是阳性
                if (decimal.TryParse(itemRef.itm_pos_key, out tmpValue))
                {
                    itemRefCriKey = tmpValue;
                    itemRefPosKey = null;
                }
                else if (!String.IsNullOrEmpty(itemRef.itm_pos_key) && itemRef.itm_pos_key.ToLower().Contains("e"))
                {
                    double tmpValue2;
                    if (double.TryParse(itemRef.itm_pos_key, out tmpValue2))
                    {
                        itemRefCriKey = (decimal)tmpValue2;
                        itemRefPosKey = null;
                    }
                }

                // An upper bound written "<10" is pulled down to 9.999999999999, so a value of
                // exactly 10 is flagged higher. "<=10" stays 10, so 10 is in range.
                if (!String.IsNullOrEmpty(itemRef.itm_ref_u) && itemRef.itm_ref_u.Contains("<"))
                {
                    string tmpStr = itemRef.itm_ref_u.Replace("<=", "").Replace("<", "");
                    if (decimal.TryParse(tmpStr, out tmpValue))
                    {
                        itemRefU = tmpValue;
                        if (!itemRef.itm_ref_u.Contains("<="))
                        {
                            itemRefU = itemRefU - 0.000000000001M;
                        }
                    }
                    else
                    {
                        double tmpValue2;
                        if (double.TryParse(tmpStr, out tmpValue2))
                        {
                            itemRefU = (decimal)tmpValue2;
                        }
                    }
                }
                else if (decimal.TryParse(itemRef.itm_ref_u, out tmpValue))
                {
                    itemRefU = tmpValue;
                }
                else if (!String.IsNullOrEmpty(itemRef.itm_ref_u) && itemRef.itm_ref_u.ToLower().Contains("e"))
                {
                    double tmpValue2;
                    if (double.TryParse(itemRef.itm_ref_u, out tmpValue2))
                    {
                        itemRefU = (decimal)tmpValue2;
                    }
                }

                // A lower bound ">5" is raised to 5.000000000001, so a value of 5 is flagged
                // lower, while ">=5" stays 5. Plain numbers fall through to the parse below, which
                // a string containing ">" never passes.
                if (!String.IsNullOrEmpty(itemRef.itm_ref_l))
                {
                    if (itemRef.itm_ref_l.Contains(">") || itemRef.itm_ref_l.Contains(">="))
                    {
                        string tmpStr = itemRef.itm_ref_l.Replace(">=", "").Replace(">", "");
                        if (decimal.TryParse(tmpStr, out tmpValue))
                        {
                            itemRefL = tmpValue;
                            if (!itemRef.itm_ref_l.Contains(">="))
                            {
                                itemRefL = itemRefL + 0.000000000001M;
                            }
                        }
                        else
                        {
                            double tmpValue2;
                            if (double.TryParse(tmpStr, out tmpValue2))
                            {
                                itemRefL = (decimal)tmpValue2;
                            }
                        }
                    }
                }

                if (decimal.TryParse(itemRef.itm_ref_l, out tmpValue))
                {
                    itemRefL = tmpValue;
                }
                else if (!String.IsNullOrEmpty(itemRef.itm_ref_l) && itemRef.itm_ref_l.ToLower().Contains("e"))
                {
                    double tmpValue2;
                    if (double.TryParse(itemRef.itm_ref_l, out tmpValue2))
                    {
                        itemRefL = (decimal)tmpValue2;
                    }
                }

                // Panic, max and min bounds accept only plain or exponent numbers; no inequality
                // signs are stripped from them.
                if (decimal.TryParse(itemRef.itm_pan_u, out tmpValue))
                {
                    itemRefPanU = tmpValue;
                }
                else if (!String.IsNullOrEmpty(itemRef.itm_pan_u) && itemRef.itm_pan_u.ToLower().Contains("e"))
                {
                    double tmpValue2;
                    if (double.TryParse(itemRef.itm_pan_u, out tmpValue2))
                    {
                        itemRefPanU = (decimal)tmpValue2;
                    }
                }


                if (decimal.TryParse(itemRef.itm_pan_l, out tmpValue))
                {
                    itemRefPanL = tmpValue;
                }
                else if (!String.IsNullOrEmpty(itemRef.itm_pan_l) && itemRef.itm_pan_l.ToLower().Contains("e"))
                {

                    double tmpValue2;
                    if (double.TryParse(itemRef.itm_pan_l, out tmpValue2))
                    {
                        itemRefPanL = (decimal)tmpValue2;
                    }
                }

                if (decimal.TryParse(itemRef.itm_max, out tmpValue))
                {
                    itemRefMaxL = tmpValue;
                }
                else if (!String.IsNullOrEmpty(itemRef.itm_max) && itemRef.itm_max.ToLower().Contains("e"))
                {
                    double tmpValue2;
                    if (double.TryParse(itemRef.itm_max, out tmpValue2))
                    {
                        itemRefMaxL = (decimal)tmpValue2;
                    }

                }

                if (decimal.TryParse(itemRef.itm_min, out tmpValue))
                {
                    itemRefMinL = tmpValue;
                }
                else if (!String.IsNullOrEmpty(itemRef.itm_min) && itemRef.itm_min.ToLower().Contains("e"))
                {

                    double tmpValue2;
                    if (double.TryParse(itemRef.itm_min, out tmpValue2))
                    {
                        itemRefMinL = (decimal)tmpValue2;
                    }
                }

                // Judged means at least one bound parsed. If all of a record's bounds are blank or
                // text, a numeric value stays unjudged and GetJudgedValue returns -1.
                if (itemRefU != null || itemRefL != null || itemRefPanU != null || itemRefPanL != null || itemRefMaxL != null || itemRefMinL != null || itemRefPosKey != null || itemRefCriKey != null)
                {
                    result.Judged = true;
                }

                // Positive keys take precedence: when PosKey or CriKey is set, U and L are not
                // compared at all, so HigherReference and LowerReference stay false. The panic and
                // min/max checks below still run in both cases.
                if (itemRefPosKey != null || itemRefCriKey != null)
                {
                    if (itemRefPosKey != null && itemRefPosKey.Value > value2.Value)
                    {
                        result.IsPositive = true;
                    }

                    if (itemRefCriKey != null && itemRefCriKey.Value < value2.Value)
                    {
                        result.IsPositive = true;
                    }
                }
                else
                {

                    // Example: with U 10 and L 3.5, the value "12" gives HigherReference, and the
                    // value "<3.5" becomes 3.49999999 and gives LowerReference.
                    if (itemRefU != null && itemRefU.Value < value2.Value)
                    {
                        result.HigherReference = true;
                    }

                    if (itemRefL != null && itemRefL.Value > value2.Value)
                    {
                        result.LowerReference = true;
                    }
                }

                // The panic and outer limits are compared independently, so one value can set
                // HigherReference, HigherPanic and HigherMax together. GetJudgedValue turns that
                // combination into a single code.
                if (itemRefPanU != null && itemRefPanU.Value < value2.Value)
                {
                    result.HigherPanic = true;
                    result.IsPanicValue = true;
                }

                if (itemRefPanL != null && itemRefPanL > value2.Value)
                {
                    result.LowerPanic = true;
                    result.IsPanicValue = true;
                }

                if (itemRefMaxL != null && itemRefMaxL < value2.Value)
                {
                    result.HigherMax = true;
                }

                if (itemRefMinL != null && itemRefMinL > value2.Value)
                {
                    result.LowerMin = true;
                }
            }
            else
            {
                // For text values with a positive key list, only an exact, case-sensitive match of
                // the whole value against one comma-separated entry marks it positive. Without a
                // key list, the built-in markers below are used instead.
                if (!String.IsNullOrEmpty(itemRef.itm_pos_key))
                {
                    // Entries are not trimmed, so a list written "A, B" holds " B" with a leading
                    // space, which a value of "B" does not match.
                    string[] posKeys = itemRef.itm_pos_key.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (posKeys.Length > 0)
                    {
                        if (new List<string>(posKeys).Contains(value))
                        {
                            result.Judged = true;
                            result.IsPositive = true;
                        }
                    }
                }
                else
                {
                    bool positiveJudged = false;
                    // Values containing 阳性 (positive), starting or ending with "+", or equal to
                    // "pos" in any case are candidates. Values containing 弱阳性 (weakly positive) or
                    // "±" are excluded here and handled by the weak check below.
                    if (value.Contains("阳性") || value.StartsWith("+") || value.EndsWith("+") || value.ToLower() == "pos")
                    {
                        if (!value.Contains("弱阳性") && !value.Contains("±"))
                        {
                            // Example: "+" passes on its length, and "2+" leaves "2" once the
                            // signs are removed, so both are judged. "++" and "+++" leave nothing,
                            // so they are not judged here and end unjudged unless a critical key
                            // matches.
                            if (value.Length <= 1 || value.Replace("+", "").Trim() != String.Empty)
                            {
                                // A value equal to the record's lower-bound text counts as judged
                                // but not positive, so a record whose lower bound is itself a
                                // positive marker keeps that marker normal.
                                if (!String.IsNullOrEmpty(itemRef.itm_ref_l) && value == itemRef.itm_ref_l)
                                {
                                    result.Judged = true;
                                }
                                else
                                {
                                    result.Judged = true;
                                    result.IsPositive = true;
                                }
                                positiveJudged = true;
                            }
                        }
                    }

                    if (!positiveJudged)
                    {
                        // Trim lets " ± " count as weakly positive, while "弱阳性" may appear
                        // anywhere in the text.
                        if (value.Contains("弱阳性") || value.Trim() == "±")
                        {
                            result.Judged = true;
                            result.IsWeaklyPositive = true;
                        }
                        else if (value.Trim() == "Ⅲ" || value.Trim() == "Ⅳ")
                        {
                            // A Roman numeral Ⅲ or Ⅳ on its own is treated as above the reference
                            // range.
                            result.Judged = true;
                            result.HigherReference = true;
                        }
                    }
                }

                // Critical keys are matched the same exact, untrimmed way, whether or not the
                // value was judged positive above. A match sets IsPanicValue, which makes
                // GetJudgedValue skip the positive and weak codes.
                if (!String.IsNullOrEmpty(itemRef.itm_cri_key))
                {
                    string[] criKeys = itemRef.itm_cri_key.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (criKeys.Length > 0)
                    {
                        if (new List<string>(criKeys).Contains(value))
                        {
                            result.Judged = true;
                            result.IsPanicValue = true;
                        }
                    }
                }
            }

            if (result != null)
            {
                // The returned code is not kept here; only its possible setting of IsPanicValue
                // stays on the result. The code can be recomputed from the flags by calling it
                // again on JudgedResult.
                result.GetJudgedValue();
            }

            return result;
        }

        /// <summary>
        /// 获取项目规格说明
        /// 匹配顺序：项目+规格+设备、项目+设备+通用规格、项目+规格+通用设备、项目+通用设备+通用规格
        /// 指定了与设备ID不同的检测设备ID时，先按检测设备ID依次匹配前两项，再按设备ID匹配
        /// </summary>
        public LisDictItemSpec GetItemSpec(string itm_id, string spec_id, string devID, string checkDevid)
        {
            List<LisDictItemSpec> tempspecs = new List<LisDictItemSpec>();
            if (!string.IsNullOrEmpty(checkDevid) && devID != checkDevid)
            {
                tempspecs = ItemsSpec.FindAll(i => i.itm_id == itm_id && i.itm_spec_id == spec_id && i.itm_dev_id == checkDevid);
                if (tempspecs.Count == 0)
                {
                    // A generic spec or device is one whose id is "-1" or empty. Each stage runs
                    // only when every earlier stage found nothing, so the first non-empty stage
                    // fixes the candidate set.
                    tempspecs = ItemsSpec.FindAll(i => i.itm_id == itm_id && i.itm_dev_id == checkDevid && (i.itm_spec_id == "-1" || String.IsNullOrEmpty(i.itm_spec_id)));
                    if (tempspecs.Count == 0)
                    {
                        tempspecs = ItemsSpec.FindAll(i => i.itm_id == itm_id && i.itm_spec_id == spec_id && i.itm_dev_id == devID);
                        if (tempspecs.Count == 0)
                        {
                            tempspecs = ItemsSpec.FindAll(i => i.itm_id == itm_id && i.itm_dev_id == devID && (i.itm_spec_id == "-1" || String.IsNullOrEmpty(i.itm_spec_id)));
                            if (tempspecs.Count == 0)
                            {
                                tempspecs = ItemsSpec.FindAll(i => i.itm_id == itm_id && i.itm_spec_id == spec_id && (i.itm_dev_id == "-1" || String.IsNullOrEmpty(i.itm_dev_id)));
                                if (tempspecs.Count == 0)
                                {
                                    tempspecs = ItemsSpec.FindAll(i => i.itm_id == itm_id && (i.itm_dev_id == "-1" || String.IsNullOrEmpty(i.itm_dev_id)) && (i.itm_spec_id == "-1" || String.IsNullOrEmpty(i.itm_spec_id)));
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                tempspecs = ItemsSpec.FindAll(i => i.itm_id == itm_id && i.itm_spec_id == spec_id && i.itm_dev_id == devID);
                if (tempspecs.Count == 0)
                {
                    tempspecs = ItemsSpec.FindAll(i => i.itm_id == itm_id && i.itm_dev_id == devID && (i.itm_spec_id == "-1" || String.IsNullOrEmpty(i.itm_spec_id)));
                    if (tempspecs.Count == 0)
                    {
                        tempspecs = ItemsSpec.FindAll(i => i.itm_id == itm_id && i.itm_spec_id == spec_id && (i.itm_dev_id == "-1" || String.IsNullOrEmpty(i.itm_dev_id)));
                        if (tempspecs.Count == 0)
                        {
                            tempspecs = ItemsSpec.FindAll(i => i.itm_id == itm_id && (i.itm_dev_id == "-1" || String.IsNullOrEmpty(i.itm_dev_id)) && (i.itm_spec_id == "-1" || String.IsNullOrEmpty(i.itm_spec_id)));
                        }
                    }
                }
            }


            // Within the chosen set, a record for devID is preferred, then one with device "-1",
            // else the first in list order. When the set came from a checkDevid stage, neither
            // preference can match, so the first record wins. An empty device id counts as generic
            // for matching but is not preferred here.
            if (tempspecs.Count > 0)
            {
                LisDictItemSpec tempspec2 = tempspecs.Find(i => i.itm_dev_id == devID);
                if (tempspec2 == null)
                {
                    tempspec2 = tempspecs.Find(i => i.itm_dev_id == "-1");
                }
                if (tempspec2 == null)
                {
                    tempspec2 = tempspecs[0];
                }

                return tempspec2;
            }

            // Null only when the item has no matching spec record at all, not even a generic one.
            return null;
        }

        /// <summary>
        /// 获取项目参考值
        /// 按项目及年龄范围筛选，优先匹配指定性别，其次通用性别；性别为0时最后匹配性别1
        /// </summary>
        public LisDictItemRef GetItemRef(string itm_id, int sex, int age)
        {
            List<LisDictItemRef> tempRefs = new List<LisDictItemRef>();
            foreach (LisDictItemRef lisDictItemRef in ItemsRef)
            {
                // Records with itm_ref_type 1 are skipped. The rest must match itm_id and, unless
                // age is -1, fall within their age bounds.
                if (lisDictItemRef.itm_ref_type != 1)
                {
                    if (lisDictItemRef.itm_id == itm_id)
                    {
                        int? intItm_age_u = null;
                        int? intItm_age_l = null;
                        // A bound that parses to null or has no TotalHours stays null, which
                        // leaves that side of the age range open.
                        AgeEntry itm_age_u = AgeEntry.Parse(lisDictItemRef.itm_age_u);
                        AgeEntry itm_age_l = AgeEntry.Parse(lisDictItemRef.itm_age_l);
                        if (itm_age_u != null)
                        {
                            if (itm_age_u.TotalHours != null)
                            {
                                intItm_age_u = itm_age_u.TotalHours;
                            }
                        }
                        if (itm_age_l != null)
                        {
                            if (itm_age_l.TotalHours != null)
                            {
                                intItm_age_l = itm_age_l.TotalHours;
                            }
                        }
                        if (age == -1)
                        {
                            tempRefs.Add(lisDictItemRef);
                        }
                        else
                        {
                            // Both bounds are inclusive. With bounds of 240 and 8760 hours, ages
                            // 240 and 8760 qualify but 239 does not.
                            if (intItm_age_u == null || intItm_age_u.Value >= age)
                            {
                                if (intItm_age_l == null || intItm_age_l.Value <= age)
                                {
                                    tempRefs.Add(lisDictItemRef);
                                }
                            }
                        }
                    }
                }
            }
            LisDictItemRef tempRef = null;

            // Find returns the first match in list order, so overlapping records for the same sex
            // and age resolve to whichever comes first in ItemsRef.
            tempRef = tempRefs.Find(i => i.itm_sex == sex);
            if (tempRef == null)
            {
                tempRef = tempRefs.Find(i => i.itm_sex == 0);
                if (tempRef == null && sex == 0)
                {
                    tempRef = tempRefs.Find(i => i.itm_sex == 1);
                }
            }

            // Null when no record survives the filters, which leaves Calculate's result unjudged.
            return tempRef;
        }

    }

    /// <summary>
    /// Calculate reads Value, ItemID, Sex and AgeHour from this argument and stores the whole
    /// object on the result as Arg.
    /// </summary>
    public class ReferenceCalculateArg
    {
        public string Value { get; set; }
        public string ItemID { get; set; }
        public string SpecTypeID { get; set; }
        /// <summary>
        /// Matched against itm_sex first, then against records with sex 0. A value of 0
        /// additionally falls back to sex 1.
        /// </summary>
        public int Sex { get; set; }
        /// <summary>
        /// Age in hours, compared against each record's bounds in hours; -1 turns off the age
        /// filter.
        /// </summary>
        public int AgeHour { get; set; }
        public string DeptID { get; set; }
        public string DevID { get; set; }
        public string Diagnose { get; set; }
        public string DiagnoseCode { get; set; }
        public string CheckDevID { get; set; }

        public string pat_menstrualcycle { get; set; }
    }


    /// <summary>
    /// Flags for a single judgement; all start false, and GetJudgedValue folds them into one code.
    /// </summary>
    public class ReferenceCalculateJudgedResult
    {
        public ReferenceCalculateJudgedResult()
        {
            this.Judged = false;
            this.IsPositive = false;
            this.LowerReference = false;
            this.HigherReference = false;
            this.LowerPanic = false;
            this.HigherPanic = false;
            this.LowerMin = false;
            this.HigherMax = false;
        }
        public bool Judged { get; set; }
        public bool IsPositive { get; set; }
        public bool LowerReference { get; set; }
        public bool HigherReference { get; set; }
        public bool LowerPanic { get; set; }
        public bool HigherPanic { get; set; }
        public bool LowerMin { get; set; }
        public bool HigherMax { get; set; }
        public bool IsWeaklyPositive { get; set; }
        public bool IsPanicValue { get; set; }

        /// <summary>
        /// Conditions are checked in a fixed order, so earlier codes win. It returns -1 when
        /// unjudged, 1 for positive and 2 for weakly positive unless a panic is flagged, 4 to 9 for
        /// combinations of higher flags and 11 to 17 for lower ones. Any other panic gives 5, and
        /// nothing abnormal gives 0. Example: HigherReference with HigherPanic and no HigherMax
        /// returns 6 and sets IsPanicValue.
        /// </summary>
        public int GetJudgedValue()
        {
            if (!Judged)
            {
                return -1;
            }
            // A critical-key match on a positive value sets IsPanicValue, so this check is
            // skipped. With no higher or lower flags, such a value reaches the final panic check
            // and returns 5.
            if (IsPositive && !IsPanicValue)
            {
                return 1;
            }
            if (IsWeaklyPositive && !IsPanicValue)
            {
                return 2;
            }
            // Higher combinations are tested before lower ones, so when both kinds of flag are
            // set, a higher code is returned.
            if (HigherReference && !HigherPanic && !HigherMax)
            {
                return 4;
            }
            if (!HigherReference && HigherPanic && !HigherMax)
            {
                IsPanicValue = true;
                return 5;
            }
            if (HigherReference && HigherPanic && !HigherMax)
            {
                IsPanicValue = true;
                return 6;
            }
            // HigherPanic with HigherMax but without HigherReference matches none of the higher
            // codes, which is the usual case when PosKey or CriKey is in use. With no lower flag
            // set, it returns 5 through the final IsPanicValue check, since CalResNote set that
            // flag along with HigherPanic.
            if (!HigherReference && !HigherPanic && HigherMax)
            {
                return 7;
            }
            if (HigherReference && !HigherPanic && HigherMax)
            {
                return 8;
            }
            if (HigherReference && HigherPanic && HigherMax)
            {
                IsPanicValue = true;
                return 9;
            }
            if (HigherReference && HigherPanic && HigherMax)
            {
                IsPanicValue = true;
                return 10;
            }
            if (LowerReference && !LowerPanic && !LowerMin)
            {
                return 11;
            }
            if (!LowerReference && LowerPanic && !LowerMin)
            {
                IsPanicValue = true;
                return 12;
            }
            if (LowerReference && LowerPanic && !LowerMin)
            {
                IsPanicValue = true;
                return 13;
            }
            if (!LowerReference && !LowerPanic && LowerMin)
            {
                return 14;
            }
            if (LowerReference && !LowerPanic && LowerMin)
            {
                return 15;
            }
            if (!LowerReference && LowerPanic && LowerMin)
            {
                IsPanicValue = true;
                return 16;
            }
            if (LowerReference && LowerPanic && LowerMin)
            {
                IsPanicValue = true;
                return 17;
            }
            if (IsPanicValue)
            {
                return 5;
            }
            return 0;
        }
    }


    /// <summary>
    /// Returned by Calculate. The constructor makes JudgedResult non-null, so the blank-value early
    /// return still yields a usable, unjudged object.
    /// </summary>
    public class ReferenceCalculateResult
    {
        public ReferenceCalculateResult()
        {
            JudgedResult = new ReferenceCalculateJudgedResult();
        }


        /// <summary>
        /// 解读结果
        /// </summary>
        public ReferenceCalculateJudgedResult JudgedResult { get; set; }

        /// <summary>
        /// 项目参考值
        /// </summary>
        public LisDictItemRef Reference { get; set; }

        /// <summary>
        /// 项目规格说明
        /// </summary>
        public LisDictItemSpec ItemSpec { get; set; }

        /// <summary>
        /// 参考值计算参数
        /// </summary>
        public ReferenceCalculateArg Arg { get; set; }
    }

  
}
