namespace renvaLor.Droid {
	
	// Resource ids the code uses that the generated table lacks (the layouts are in renvaLor/Resources).
	public partial class Resource {
		
		public partial class Animation {
			public const int push_left_in = 2130968580;
			public const int push_left_out = 2130968581;
		}
		
		public partial class Id {
			public const int mainview = 2131034196;
			public const int NavBarView = 2131034197;
			public const int MainViewHost = 2131034198;
			public const int uiframelayout = 2131034199;
			public const int uirootlayout = 2131034200;
		}
		
		public partial class Layout {
			public const int PageLayout = 2130903084;
		}
	}
}
