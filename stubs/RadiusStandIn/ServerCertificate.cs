// Stands in for the relay server's TLS identity: a certificate for localhost and 127.0.0.1 (RMsgSession
// checks the host it connects to), issued by the test CA in ca.crt, with its key, as a PKCS#12 file (no
// password).
namespace RadiusStandIn
{
	static class ServerCertificate
	{
		public const string Pfx =
			"MIIJqQIBAzCCCW8GCSqGSIb3DQEHAaCCCWAEgglcMIIJWDCCBA8GCSqGSIb3DQEHBqCCBAAwggP8AgEAMIID9QYJKoZIhvcN" +
			"AQcBMBwGCiqGSIb3DQEMAQMwDgQIYTHppVtAdgYCAggAgIIDyIZUsLMxB5U4Ezozq7MFnWkv2pry/8Wz26uipgeixgEmwysl" +
			"ja+U4jTFxoLncjVTSEqEA48tkYikwYp2P7PxHvwt8ViBd/5r7byRtZ5KERFsI3E+CvC8hbJ35uUjBMFW0JVBBfMzQXK/M6FJ" +
			"pDBqWTWfU1Ffd1Gufh2Q+ZlXKnYphxh0nkComM1qJHaygzMF/teebEeRUucsc3s0j1bbvaqWxdMFEwqVyNFSAXDcDgH7DoH9" +
			"xkur735HZ1mrgaitRH3G3pZE0CdsIxDIRhpXrlXctCSnpelaIQS/R/UZH0AaTiz8rQMMpZFhDPbXHwB1mAI+nHN0zyhPuDki" +
			"9KD2tJUSnBUUBZdrTlauw5SkzRGURfk1qe7a0rGtrmAmgHs91K+JeMv01P/VBRBppdMmvoyuGuQn0FtFP1n9LB2xo6iFmh+G" +
			"cGgviYW1fBtq5n2cTiFym+pFf46ny1rgjK0u2LgQonLPZ6A4mFWQzEiJEG8lrtr0T3j41soD0DOkE8Ac3Q01xkqSUDkjUHFQ" +
			"YdtfMePk4sWLb4ECJz38Ud1YqrSdCglyhYfuvRFNloJunsM664Dllgb14iOEHYOtq9N87bI973XiJL0zKvs0Zd/rGWCTRf9v" +
			"U88IEXXztev1KSuYU0M9Bpzmfaz/oALQG7Lk+tl7gjOplEqPKK5gVpcAezKAaSTfj0YBqU6bYh6OYjbvKwb5vK8re8EqQds9" +
			"253olb9TYRXXPDHVr2hxAqPSsKi/eH2O3SMymxeq2F4l1bRseg+80EN5gIFae2Yr1mnsSVl3BD81WIGPNX/A8ODIz9Tb2S6D" +
			"60BQqcNw+K636gKujCddjQYf95RaUgpQH52wx6bPjdAIYT+If7Sg9nXHkr/4qbGFV1GMVt/bDErOVZVq9UQwNfvhuQGi8Vtr" +
			"KuTEmcJE5sR4IuZh2Xx1x3Utdbn1BN3Cjr5H91SGeLko2huBEpXkWsprTiWb9dKFzpED9mrcN2IFoep2xBP2WUN1X+BaVEc1" +
			"xf4/v9wA1YcduILpQOEDJeKnpBsWgmRER1L8MNesTi9T/q1VYARgF349zClc53eGMjKZKqzFrDJ/tWRoc6wFutNBKsaXdlZJ" +
			"jWaXsWhHS+e2YE347JdNEzotHL5zhVY2VdgLRcLjU4cBcAf3dasomWh1lxluCGTDh2HsovWnT7LvP0THrGtdf8iBZkUy7QCg" +
			"rSXAHwvgS/KLpz7XKfxqe9BBTm2yQwTvEXOynFEJjxCpnJS/zYHyyia7aaTHNwTifs6Dz/Sg2m12ND8s2umoYmK/bCUnMIIF" +
			"QQYJKoZIhvcNAQcBoIIFMgSCBS4wggUqMIIFJgYLKoZIhvcNAQwKAQKgggTuMIIE6jAcBgoqhkiG9w0BDAEDMA4ECGIrLfxk" +
			"H11ZAgIIAASCBMiw/UbsAMbGzhaZrnuwwoZ6yRjMMmzbukH/G/X82VSVTDh33i+C9+KqSP8cDtd5S1wV7UYVzrR7wt9tTl3E" +
			"Otvupi4SvBzkinetzl2rMh1hoB/xz8BWJE6iy/ecYlx0x7jRMNlOQ7S2y9nP8Sh8UxR7tgLictHKVsrmtO+KSwZEwKzyOlhX" +
			"bCt7VJrXPkNZiWMIoogEfRaHyRnviVVvm0UgufNuZrZg2QiAfbWb/v305or2rvcDFxXWhRyK9bGd79Djg2BYZVzQkO/uz43b" +
			"DWH4Cb2CT3gp2MrVE8tBqkHTQFcjoAol9v60iNzPbRluXCNZSyCwfdUVHmmgPUfJdS0q59LBAzR3Sh6K8fnVha7rEL5amfKj" +
			"ErUAqPmc/4y4jHMnZArrxnokerx+fpqpLYQqJa8eUj2j6QaJ0UpmJg72foDqDXpVOeTbXLPyjh7oklkSRwoeo4shT9NcrK1e" +
			"+p9N1b1WRdXaNHsbir5CuBaS+dMhvhZ7TfbrCrDjruNURH0C9NXEUb5pewbTyk13jxIbMI5S2nxM4JlkuEkz84nADIxjVU9k" +
			"En7YAe9HPjoCMcSdCEPQ0ox7L/NzZgbkIDWWqLakhaItolPta+R4XoM3PQkgzDh2Tp3hHo9HwxjPDxszm6RJCaOWnPMW91KB" +
			"wMbiKZSrsAOc7jLirjQHuAGOGUmPnjd2Sv5EbB6d7CF89I/Q2aUucqZj+EmuwYYp42JQP7t/2admrR+2bbzp2mTQfnsc96qK" +
			"DWOziLXyzOFJBIyOEIjuYGAvYPQHqrx1uuj/PwuhgfgcHdwkkj4aX+/HwtCEhTWmLBgg1Ac/xbZWgygg84WE8ttnmYxQt5pt" +
			"01jgh0Af55AgWlFyORyD4+zpI6eqxhQ8oRmEW0+Pcu3nWmJVCJhlod8v2fwLlTboOzrH4LV+mYwFPkxaZRjDMtFWI6W8lC0y" +
			"qTinpZN+fCat18UZsndeV4RAlokHxXaycYsvHMiOHorQpgfD9Q/A2tiNz1RyleV5RSNAfhCjYMUlutDs6oNz7T7hUsrRQm7e" +
			"ldcwD+y4eygVl78hn8B5P3PncPhmE2setupOIoBqg7M7sBBgSPpSWaW2uCh31A90DXgV1FSF5YAMJFoZg9bdl0XMi4RTZky5" +
			"hkrxHys7+jHxQjraNI9PYltbDHrU9SFEnE1u9AgInvwnH2Z/NIiSjgQkdvsBGVSk63D8mqOH8cbuEBXPNJGQPKyxGTmO/A2I" +
			"6PAWwZquCMg3HIcwu2OBwTFrDG810pXDEi9U01pv40RJ3SwrXvyar1KZHeBazE+p/EXnHRIqWisKSFGG4lua+nGTmIMuOnde" +
			"BD9rnewfY8lYRUou8RCgBJuF6KvFEU04epAJtp7yBfoI+KN/j2NcYd9hmFyEnk1wQ83KD0O6hTK8Hpmfp/59wRe4GMvkaCSz" +
			"6Ghovx3wfERierPD8ZiuaznW5grds6Juy/2FWozON1b4Z6yTrHt7V+xYKHHxeY/vQOcl7WwHeJSmHVn+imPyYWC4Lsek7kjB" +
			"VXsFCQiH0gMIJosi9ard9hYKO9VT6uQvnjKSQIvSWS7GnTcXkHa0BAC3uoABJg0OTy7pvGg3VjcSyuse8A05FjWr1u191Ki8" +
			"PBCBVdk6xz5ST7MxJTAjBgkqhkiG9w0BCRUxFgQUZpwm+mnkFgNh96zKq4c1lCNHcecwMTAhMAkGBSsOAwIaBQAEFF4YFudm" +
			"cqmnjUPBUUq0oPnx6y3vBAjAfLiJsT/VlAICCAA=";
	}
}
