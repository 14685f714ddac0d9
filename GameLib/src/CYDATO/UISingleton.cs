#pragma warning disable CS0414
namespace CYDATO
{
	/// <summary>
	/// 单例模式 工具
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class UISingletonHelper<T> where T : class,new()
	{
		/// <summary>
		/// 重新启动判断
		/// </summary>
		static int version = 0;
		static T instance_ = null;
		
		/// <summary>
		/// 获取单例窗口 构造
		/// </summary>
		public static T Instance
		{
			get
			{
				//重新启动判断
				if(FUITool.cydaToBase!=null&&version!=FUITool.cydaToBase.GetVersion())
				{
					version=FUITool.cydaToBase.GetVersion();
					instance_ = null;
				}
				// Not locked; meant for a single thread.
				if (null == instance_) instance_ = new T();
				return instance_;
			}
		}
		
		/// <summary>
		/// Only forgets the reference and leaves any window objects alone; the next Instance read
		/// creates a new T.
		/// </summary>
		public static void DeleteInstance() {
			instance_ = null;
		}
	}
	
	/// <summary>
	/// 减免父类
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public abstract class MainSingleton<T> : UIMainWindowBase where T : class,new()
	{
		/// <summary>
		/// 获取单例窗口
		/// </summary>
		public static T Instance
		{
			get
			{
				return UISingletonHelper<T>.Instance;
			}
		}
		
		public static void DeleteInstance()
		{
			UISingletonHelper<T>.DeleteInstance();
		}
	}
	
	/// <summary>
	/// 减免父类
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public abstract class UISingleton<T> : UIWindowBase where T: class,new()
	{
		/// <summary>
		/// 获取单例窗口
		/// </summary>
		public static T Instance
		{
			get
			{
				return UISingletonHelper<T>.Instance;
			}
		}
		
		public static void DeleteInstance()
		{
			UISingletonHelper<T>.DeleteInstance();
		}
	}
	
	/// <summary>
	/// 静态实现减免父类
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public abstract class ErrorSingleton<T> : UIErrorWindowBase where T : class,new()
	{
		/// <summary>
		/// 获取单例窗口
		/// </summary>
		public static T Instance
		{
			get
			{
				return UISingletonHelper<T>.Instance;
			}
		}
		
		public static void DeleteInstance()
		{
			UISingletonHelper<T>.DeleteInstance();
		}
	}
}
