/*
 * Checks the static role and date helpers on fixed inputs. Role lists split on semicolons and
 * match without regard to case, and empty entries never count. Date formatters turn unparsable or
 * default dates into placeholders, while GetDay throws.
 */
using System;
using Xunit;

public class HelperTests
{
    [Fact]
    public void J59_IsInAnyRoles_matches_any_role_ignoring_case_and_empty_entries()
    {
        Assert.True(RoleHelper.IsInAnyRoles("Admin;Audit", "audit"));
        // All Roles matches even an empty role list.
        Assert.True(RoleHelper.IsInAnyRoles("All Roles", ""));
        // A list made only of empty entries or non-matching names gives false.
        Assert.False(RoleHelper.IsInAnyRoles("bom1;bom2", ";quote1;;"));
        Assert.False(RoleHelper.IsInAnyRoles("bom1;", ";"));
    }

    [Fact]
    public void J59_DtHelper_shows_empty_1900_and_bad_dates_as_placeholders()
    {
        Assert.Equal("2026-03-04", DtHelper.FormatDt("2026-03-04 05:06:07"));
        Assert.Equal("--", DtHelper.FormatDt("1900-01-01"));
        Assert.Equal("--", DtHelper.FormatDtShort("not a date"));
        Assert.Equal("03-04", DtHelper.FormatDt2("2026-03-04"));
        Assert.Equal("", DtHelper.GetDayTime("1900-01-01 00:00"));
        Assert.Equal("05:06", DtHelper.GetTime("2026-03-04 05:06:07"));
        Assert.Throws<FormatException>(() => DtHelper.GetDay("not a date"));
        Assert.Equal("周三", DtHelper.Week(new DateTime(2026, 3, 4)));
        Assert.Equal("1900-01-01 00:00", DtHelper.FormatDate("1900-01-01"));
    }
}
