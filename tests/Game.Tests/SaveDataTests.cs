using Xunit;

// The save data (SaveData → PlayerPrefs, jobs.md §3e): what one run saves, the next run reads back.
public class SaveDataTests
{
	[Fact]
	public void WhatARunSavesTheNextRunReadsBack()
	{
		Stage.Reset();
		SaveData._isOk = false;
		Assert.False(SaveData.Load());
		SaveData._id = "tester@example.com";
		SaveData._pw = "pass1234";
		SaveData._loginType = 1;
		SaveData._WEP_id = 77L;
		SaveData._optBGM = false;
		SaveData.Save(true);

		// The next run: nothing in memory but what the device kept.
		SaveData._isOk = false;
		SaveData._id = null;
		SaveData._pw = null;
		SaveData._loginType = 0;
		SaveData._WEP_id = 0L;
		SaveData._optBGM = true;
		Assert.True(SaveData.Load());
		Assert.Equal("tester@example.com", SaveData._id);
		Assert.Equal("pass1234", SaveData._pw);
		Assert.Equal((byte)1, SaveData._loginType);
		Assert.Equal(77L, SaveData._WEP_id);
		Assert.False(SaveData._optBGM);
	}
}
