/*
 * Runs the GlobalTimer's one-second tick through Host.Run and reads its results from DataStorage
 * and the Game.Server player record. Each tick drains 0.0008 hunger and counts the five-minute
 * energy timer down.
 */
using UnityEngine;
using Xunit;

public class VitalsTests
{
    // The one-second vitals tick of the persistent GlobalTimer, run through the engine's frames.
    [Fact]
    public void TickDrainsHungerLosesAHeartBelowZeroAndRestoresEnergyEveryFiveMinutes()
    {
        Game.Reset();
        DataStorage.isLogged = true;
        DataStorage.dragonHunger = 0.0012f;
        DataStorage.dragonLives = 2;
        DataStorage.dragonEnergy = 50;

        // 1.01 s covers one tick: 0.0012 minus 0.0008 leaves 0.0004, and the timer reads 04:59.
        Host.Run(1.01f);
        Assert.Equal(0.0004f, DataStorage.dragonHunger, 4);
        Assert.Equal("04:59", DataStorage.energyTimer);
        Assert.False(DataStorage.displayDragonLoseHeart);

        // The second tick would take hunger to -0.0004; below zero a heart is lost, 2 to 1, hunger
        // resets to 0.1 and the new lives reach the server.
        Host.Run(1f);
        Assert.Equal(1, DataStorage.dragonLives);
        Assert.Equal(0.1f, DataStorage.dragonHunger, 4);
        Assert.True(DataStorage.displayDragonLoseHeart);
        Assert.Equal(1, Game.Server.Player.Lives);
        Assert.False(DataStorage.dragonIsDead);

        DataStorage.dragonHunger = 50f;
        // 298 s more make 300 ticks, so energy goes from 50 to 51 and the timer reads 00:00; the
        // server record gets the new energy only one tick later.
        Host.Run(298f);
        Assert.Equal(51, DataStorage.dragonEnergy);
        Assert.Equal("00:00", DataStorage.energyTimer);
        Assert.Equal(50, Game.Server.Player.Energy);
        Host.Run(1f);
        Assert.Equal(51, Game.Server.Player.Energy);
    }

    [Fact]
    public void LastHeartLostKillsTheDragonAndStopsTheTick()
    {
        Game.Reset();
        DataStorage.isLogged = true;
        DataStorage.dragonHunger = 0.0001f;
        DataStorage.dragonLives = 1;

        // 0.0001 minus 0.0008 drops below zero with a single heart left, so the dragon dies and
        // its stage becomes -1.
        Host.Run(1.01f);
        Assert.True(DataStorage.dragonIsDead);
        Assert.Equal(-1, DataStorage.dragonStage);
        int seconds = DataStorage.secondsOnline;
        // secondsOnline stays the same over three more seconds, so the tick no longer runs.
        Host.Run(3f);
        Assert.Equal(seconds, DataStorage.secondsOnline);
    }
}
