using System;
using Xunit;

public class RulesTests
{
	static Global gl;
	static int City(string name) { return Array.FindIndex(gl.City, c => c.name == name); }

	public RulesTests()
	{
		GameHost.Start();
		gl = GameHost.gl;
	}

	[Fact]
	public void DistanceFlightTimeScheduleAndFareFollowTheCities()
	{
		int london = City("London"), newYork = City("New York"), paris = City("Paris");
		Assert.InRange(gl.GetDistance(london, newYork), 5530, 5610);
		Assert.Equal(gl.GetDistance(london, newYork), gl.GetDistance(newYork, london));
		Assert.InRange(gl.GetDistance(london, paris), 330, 360);
		Assert.Equal(0, gl.GetDistance(paris, paris));
		Assert.Equal(621, gl.Kilometers2Miles(1000));

		// 5570 km at 900 km/h is about 371 minutes in the air, plus half an hour.
		Assert.InRange(gl.GetFlightTime(london, newYork, 900f), 395, 405);
		// The new-route screens pass a block-time factor: 0.8 flies at 800 km/h.
		Assert.Equal(gl.GetFlightTime(london, newYork, 800f), gl.GetFlightTime(london, newYork, 0.8f));
		// A week of 18-hour days holds 9 such round trips, and far more short ones.
		Assert.Equal(9, gl.GetMaxSchedule(london, newYork, 900f));
		Assert.True(gl.GetMaxSchedule(london, paris, 900f) > 20);
		Assert.True(gl.GetMaxScheduleStopOver(paris, london, newYork, 900f) < gl.GetMaxSchedule(london, newYork, 900f));
		Assert.Equal(0, gl.GetMaxSchedule(london, paris, 0f));

		Assert.True(gl.GetBasicFare(london, newYork, 0) > gl.GetBasicFare(london, paris, 0));
		Assert.NotEqual(gl.GetBasicFare(london, newYork, 0), gl.GetBasicFare(london, newYork, 1));
	}

	[Fact]
	public void IndexTablesMapIdsToPositionsAndMissingIdsToMinusOne()
	{
		gl.PlaneNum[1] = 2;
		gl.Plane[1][0].idx = 7;
		gl.Plane[1][1].idx = 3;
		gl.RouteNum[1] = 1;
		gl.Route[1][0].idx = 12;
		Function.MakeArrayIndex();
		Assert.Equal(0, gl.getPlaneArrayIndex(1, 7));
		Assert.Equal(1, gl.getPlaneArrayIndex(1, 3));
		Assert.Equal(-1, gl.getPlaneArrayIndex(1, 4));
		Assert.Equal(-1, gl.getPlaneArrayIndex(1, -1));
		Assert.Equal(0, gl.getRouteArrayIndex(1, 12));
		Assert.Equal(-1, gl.getRouteArrayIndex(0, 12));

		// A plane that leaves the list no longer resolves.
		gl.PlaneNum[1] = 1;
		Function.MakeArrayIndex();
		Assert.Equal(-1, gl.PlaneArrayIndex[1, 3]);
	}

	[Fact]
	public void CurrencyGroupsThousands()
	{
		Assert.Equal("1,234,567", Currency.currency(1234567));
		Assert.Equal("-12,000", Currency.currencyL(-12000L));
		Assert.Equal("0", Currency.currency(0));
	}
}
