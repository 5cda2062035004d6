using System.Collections.Generic;
using VELRINIX.PEIS.Core.Entities.LisDict;
using FormulaCalculator = VELRINIX.Infrastructure.Common.Calculate.Calculator;
using VELRINIX.PEIS.PEClient.Reference;
using Xunit;

namespace VELRINIX.PEIS.Tests.Client
{
    public class ReferenceCalculatorTests
    {
        private static readonly ReferenceCalculator Calculator = new ReferenceCalculator(new List<LisDictItemSpec>(), new List<LisDictItemRef>
        {
            new LisDictItemRef { itm_id = "HB", itm_sex = 1, itm_ref_l = "130", itm_ref_u = "175", itm_pan_l = "60", itm_pan_u = "200" },
            new LisDictItemRef { itm_id = "HB", itm_sex = 0, itm_age_l = "14岁", itm_ref_l = "115", itm_ref_u = "150", itm_pan_l = "60", itm_pan_u = "200" },
            new LisDictItemRef { itm_id = "HB", itm_sex = 0, itm_age_u = "14岁", itm_ref_l = "110", itm_ref_u = "160" },
            new LisDictItemRef { itm_id = "HIV", itm_sex = 0, itm_ref_l = "阴性" },
            new LisDictItemRef { itm_id = "RBC", itm_sex = 0, itm_ref_l = "4.0E+12", itm_ref_u = "5.5E+12" },
            new LisDictItemRef { itm_id = "CTNI", itm_sex = 0, itm_ref_l = "0", itm_ref_u = "1.4E-2" },
            new LisDictItemRef { itm_id = "CT", itm_sex = 0, itm_pos_key = "<=35" },
            new LisDictItemRef { itm_id = "HBSAG", itm_sex = 0, itm_pos_key = ">=0.05" },
            new LisDictItemRef { itm_id = "ANTI", itm_sex = 0, itm_pos_key = "1" }
        });

        [Theory]
        [InlineData("HB", 2, "120", 0)]      // inside the range
        [InlineData("HB", 2, "100", 11)]     // below
        [InlineData("HB", 2, "160", 4)]      // above
        [InlineData("HB", 2, "50", 13)]      // below and panic
        [InlineData("HB", 2, "210", 6)]      // above and panic
        [InlineData("HB", 1, "120", 11)]     // a man's own range is taken before the common one
        [InlineData("HB", 2, ">150", 4)]     // a bound just above the upper limit
        [InlineData("HB", 2, ">=150", 0)]
        [InlineData("HB", 2, "<115", 11)]    // just below the lower limit
        [InlineData("HB", 2, "<=115", 0)]
        [InlineData("HIV", 2, "阳性", 1)]    // text results
        [InlineData("HIV", 2, "弱阳性", 2)]
        [InlineData("HIV", 2, "±", 2)]
        [InlineData("RBC", 2, "5.5×10^12", 0)]   // the number before "×" times the power of ten
        [InlineData("CTNI", 2, "5.0×10^-3", 0)]  // and a negative power of ten
        [InlineData("CTNI", 2, "2.0×10^-2", 4)]
        [InlineData("CT", 2, "35", 1)]        // a positive key "<=" takes its bound
        [InlineData("HBSAG", 2, "0.05", 1)]   // and so does ">="
        [InlineData("ANTI", 2, "0.5", 0)]     // a plain number: a value below it is negative
        [InlineData("ANTI", 2, "2", 1)]       // and a value above it positive
        public void Calculate_JudgesTheValueAgainstTheReferenceOfSexAndAge(string item, int sex, string value, int judged)
        {
            var result = Calculator.Calculate(new ReferenceCalculateArg { ItemID = item, Sex = sex, AgeHour = 30 * 365 * 24, Value = value });

            Assert.Equal(judged, result.JudgedResult.GetJudgedValue());
        }

        [Theory]
        [InlineData("150 ≥ 130", true)]      // the operators a condition of 自动诊断 is saved with
        [InlineData("150 ＞ 130", true)]
        [InlineData("115 ≤ 115", true)]
        [InlineData("120 ＜ 115", false)]
        [InlineData("150 ＝ 150", true)]
        public void FormulaCalculate_TakesTheOperatorsOfTheConditions(string formula, bool expected)
        {
            Assert.Equal(expected, FormulaCalculator.FormulaCalculate(formula));
        }

        [Fact]
        public void Calculate_TakesTheRangeOfTheAge()
        {
            var child = Calculator.Calculate(new ReferenceCalculateArg { ItemID = "HB", Sex = 2, AgeHour = 10 * 365 * 24, Value = "112" });

            Assert.Equal("110", child.Reference.itm_ref_l);
            Assert.Equal(0, child.JudgedResult.GetJudgedValue());
        }
    }
}
