/*
 * Supplies the login dialog scaffold shared by the account tests, then checks registration, login,
 * guest login and the skip toggle. Most actions go through Expect, which clears the toast, clicks,
 * and runs frames until that key's toast appears; the stored player row is read straight from the
 * database afterwards. Refusals are tried both with no server running and against a started one.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

namespace UnityMidi.Tests
{
    /// <summary>The login dialog on the screen manager, and its toasts.</summary>
    public abstract class AccountTest : GameTest
    {
        protected LoginDialogController BuildDialog()
        {
            Wire(Screens());
            var dialog = Add<LoginDialogController>("LoginDialog");
            // One Animator serves as both mLoginDialogAnima and mLoginDialog. It is set before
            // Wire, because Wire fills only empty fields and so leaves it in place.
            dialog.mLoginDialogAnima = dialog.mLoginDialog = dialog.gameObject.AddComponent<Animator>();
            return Wire(dialog);
        }

        protected string Toast => screen.mToastMessage.text;
    }

    public class LoginTests : AccountTest
    {
        const string Canon = "Canon in D - Pachelbel";

        [Fact]
        public void RegisterStoresPlayerAndLoginUnlocksTheServersSongs()
        {
            var urls = new List<string>();
            // The server is built rather than started through StartServer so that a middleware can
            // record every request's query string before it starts listening.
            server = GameServerHost.Build([], "http://127.0.0.1:3001");
            server.Use((context, next) => { lock (urls) urls.Add(context.Request.QueryString.Value); return next(context); });
            server.StartAsync().Wait();
            var dialog = BuildDialog();
            var info = Wire<PlayerInfoController>("PlayerInfo");
            root.SetActive(true);
            new LauchManager().initSongDB();
            screen.OpenDialog(dialog.mLoginDialogAnima);
            dialog.RegsterNameInput.text = "alice";
            dialog.RegisterPasswordInput.text = "secret&1";
            dialog.MaleToggle.isOn = true;
            Expect("loginSuccess", dialog.OnRegisterBtnClick);
            Player p = Stored();
            // A fresh server gives uid 1, the male toggle is stored as gender 1, and the account
            // starts with NEW_ACCOUNT_GOLD, which the label shows as 1000.
            Assert.Equal((1, "alice", "username", 1, GameServer.NEW_ACCOUNT_GOLD), (p.uid, p.userName, p.loginType, p.gender, p.coinsCount));
            Assert.NotEmpty(p.token);
            Frames(2);
            Assert.False(dialog.gameObject.activeSelf);
            Assert.Equal("alice", info.mPlayerName.text);
            Assert.Equal("1000", info.mPlayerGolden.text);

            // Unlocking a song on the server costs SONG_PRICE. The next login must pull that
            // unlock into the local song table, set refreshAll, lower the stored gold and replace
            // the token.
            Server("song/unlockSong", "token", p.token, "song_name", Canon);
            screen.OpenDialog(dialog.mLoginDialogAnima);
            dialog.LoginNameInput.text = "alice";
            dialog.LoginPasswordInput.text = "secret&1";
            Expect("loginSuccess", dialog.OnLoginBtnClick);
            Until(() => DataServiceSongs.getInstance().GetSongByName(Canon).Unlock);
            Assert.True(SongListPicker.refreshAll);
            Assert.Equal(GameServer.NEW_ACCOUNT_GOLD - GameServer.SONG_PRICE, Stored().coinsCount);
            Assert.NotEqual(p.token, Stored().token);
            Assert.False(dialog.mLoginDialogAnima.GetBool("Open"));
            Assert.Contains("\"code\":200", Server("login", "username", "alice", "password", "secret&1"));
            // The lock matches the middleware's, since requests are recorded from the server's
            // threads.
            lock (urls) Assert.DoesNotContain(urls, url => url.Contains("secret")); // the password goes in the body
        }

        [Fact]
        public void RefusalsServerErrorsAndNoServerAreToasted()
        {
            var d = BuildDialog();
            root.SetActive(true);
            screen.OpenDialog(d.mLoginDialogAnima);
            Action register(string name, string password) => () => { d.RegsterNameInput.text = name; d.RegisterPasswordInput.text = password; d.OnRegisterBtnClick(); };
            Action login(string name, string password) => () => { d.LoginNameInput.text = name; d.LoginPasswordInput.text = password; d.OnLoginBtnClick(); };
            // A 2-character name is too short and 31 characters too long; a 5-character password
            // is too short and 31 too long. Login applies the short checks too. A valid pair with
            // no server running toasts networkError.
            Expect("usernameShort", register("ab", "secret1"));
            Expect("usernameLong", register(new string('a', 31), "secret1"));
            Expect("passwordShort", register("abc", "12345"));
            Expect("passwordLong", register("abc", new string('1', 31)));
            Expect("usernameShort", login("ab", "secret1"));
            Expect("passwordShort", login("abc", "12345"));
            Expect("networkError", login("abc", "123456"));

            StartServer();
            // Registers bob directly, so the dialog's own registration meets a name that is
            // already taken.
            Server("regist", "type", "username", "username", "bob", "password", "secret1", "sex", "1");
            Expect("userNameExist", register("bob", "secret1"));
            Expect("userNotExist", login("nobody", "secret1"));
            Expect("passwordError", login("bob", "wrong12"));
            // None of the refusals stores a player, so the row keeps uid 0 and the dialog stays
            // open.
            Assert.Equal(0, Stored().uid);
            Assert.True(d.mLoginDialogAnima.GetBool("Open"));
            screen.ShowProgressBar();
            // Status 104 is toasted as a server error, and the answer also removes the progress
            // bar shown just before it.
            Expect("serverError", () => d.responseData(104, 0, 0, null));
            Frames(1);
            Assert.Equal(0, screen.mProgressBarParent.childCount);
        }

        [Fact]
        public void GuestLoginStoresTheServersGuest()
        {
            StartServer();
            var d = BuildDialog();
            root.SetActive(true);
            screen.OpenDialog(d.mLoginDialogAnima);
            Expect("loginSuccess", d.OnGuestBtnClick);
            Player p = Stored();
            Assert.Equal((1, "guest1", "imei"), (p.uid, p.userName, p.loginType));
            Assert.NotEmpty(p.token);
            Assert.NotEmpty(p.imei);
        }

        [Fact]
        public void SkipToggleIsStoredAndShownOnStart()
        {
            var d = BuildDialog();
            root.SetActive(true);
            Frames(1);
            Assert.False(d.mSkipToggle.isOn);
            d.mSkipToggle.isOn = true;
            // The clone made by Instantiate reads LoginSkiped on its first frame, so it shows
            // ticked even though the original was unticked.
            d.OnSkipStatusChange(true);
            Assert.Equal(1, PlayerPrefs.GetInt("LoginSkiped", 0));
            d.mSkipToggle.isOn = false;
            var again = UnityEngine.Object.Instantiate(d);
            Frames(1);
            Assert.True(again.mSkipToggle.isOn);
            again.mSkipToggle.isOn = false;
            again.OnSkipStatusChange(false);
            Assert.Equal(0, PlayerPrefs.GetInt("LoginSkiped", 1));
        }
    }
}
