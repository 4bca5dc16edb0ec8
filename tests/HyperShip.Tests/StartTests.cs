/*
 * The first test walks the real start-up order: two intros, the title screen, then Menu, reached
 * by tapping A, A and Start. It checks that Program.Device is set by the time Menu appears. The
 * second test breaks the game at the menu and checks how the failure is reported.
 */
using System;
using Xunit;

namespace HyperShip.Tests
{
    public class StartTests
    {
        [Fact]
        public void LoadsThroughTheIntrosToTheMenuAndExits()
        {
            using (GameDriver d = GameDriver.Start())
            {
                d.WaitFor(GameState.GameStateType.ElnoRiaIntro);
                d.Tap(Microsoft.Xna.Framework.Input.Buttons.A);
                d.WaitFor(GameState.GameStateType.Intro);
                d.Tap(Microsoft.Xna.Framework.Input.Buttons.A);
                d.WaitFor(GameState.GameStateType.TitleScreen);
                d.Tap(Microsoft.Xna.Framework.Input.Buttons.Start);
                d.WaitFor(GameState.GameStateType.Menu);
                // The title screen is where the storage device is picked, so it must be set once
                // Menu shows.
                Assert.NotNull(Program.Device);
                d.ExitThroughMenu();
            }
        }
    
        [Fact]
        public void AnExceptionInTheGameIsShownByExceptionGame()
        {
            using (GameDriver d = GameDriver.StartAtMenu())
            {
                // With currentMenu set to null, waiting for Exit must end in the driver's
                // exception, which carries the NullReferenceException as its inner exception.
                GameDriver.Set(d.Game, "currentMenu", null);
                Exception shown = Assert.Throws<Exception>(() => d.WaitFor(GameState.GameStateType.Exit));
                Assert.Equal("The game showed ExceptionGame", shown.Message);
                Assert.IsType<NullReferenceException>(shown.InnerException);
            }
        }
    }
}
