// Phone stand-in's start: the phone launches the installed head's MainLauncher activity.
return PhoneStandIn.Phone.Run(typeof(PrideNor.Droid.MainActivity).Assembly, System.Console.In, System.Console.Out);
