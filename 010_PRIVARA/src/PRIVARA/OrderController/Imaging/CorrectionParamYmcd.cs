/*
 * Presents a native sYmcd record as four bindable integer settings, Yellow, Magenta, Cyan and
 * Density, each read and written through the _ymcd pointer. Each setter clamps its input to a
 * fixed range, writes the result into the record and raises PropertyChanged with the property
 * name. The Min and Max properties report those same bounds to callers. Yellow, Magenta and Cyan
 * share the range -50 to 50, and Density uses -70 to 70.
 */
using System.ComponentModel;
using System.Resources;
using System;

namespace PRIVARA.OrderController.Imaging
{
    public class CorrectionParamYmcd : INotifyPropertyChanged
    {
		 /// <summary>
		 /// Borrowed pointer from the constructor; this class never frees it, so the record must
		 /// stay alive for as long as the object is used.
		 /// </summary>
		 internal unsafe sYmcd* _ymcd ;
		 /// <summary>
		 /// These names match the property names carried in the events this class raises.
		 /// </summary>
		 public static string nameofYellow = "Yellow"; 
		 public static string nameofMagenta = "Magenta"; 
		 public static string nameofCyan = "Cyan"; 
		 public static string nameofDensity = "Density"; 
		 
		 internal unsafe CorrectionParamYmcd ( sYmcd* in_ymcd )
		 {
		 	 _ymcd = in_ymcd ;
		 	 try
		 	 {
		 	 	 PropertyChanged += new PropertyChangedEventHandler( OnParamChanged ) ;
		 	 }
		 	 catch ( Exception )
		 	 {
		 	 }
		 }
		 
		 public unsafe int Yellow
		 {
		 	 get
		 	 {
		 	 	 return _ymcd->yellow ;
		 	 }
		 	 set
		 	 {
		 	 	 var tmp_sa =  _ymcd  ;
		 	 	 // The comparison uses the raw input, before clamping. With yellow already at 50,
		 	 	 // setting 80 passes this test, stores 50 again and still raises the event;
		 	 	 // setting 50 raises nothing.
		 	 	 if ( tmp_sa->yellow != value )
		 	 	 {
		 	 	 	 // Clamping, traced: 30 is stored as 30, 80 becomes 50, and -120 becomes -50.
		 	 	 	 if ( -50 <= value )
		 	 	 	 {
		 	 	 	 	 if ( value <=  50 )
		 	 	 	 	 {
		 	 	 	 	 	 tmp_sa->yellow  = value ;
		 	 	 	 	 	 string tmp_sb =  "Yellow" ;
		 	 	 	 	 	 raise_PropertyChanged (  this ,  new PropertyChangedEventArgs ( tmp_sb )  )  ;
		 	 	 	 	 }
		 	 	 	 	 else
		 	 	 	 	 {
		 	 	 	 	 	 tmp_sa->yellow  = 50 ;
		 	 	 	 	 	 string tmp_yellow2 =  "Yellow" ;
		 	 	 	 	 	 raise_PropertyChanged (  this ,  new PropertyChangedEventArgs ( tmp_yellow2 )  )  ;
		 	 	 	 	 }
		 	 	 	 }
		 	 	 	 else
		 	 	 	 {
		 	 	 	 	 tmp_sa->yellow  = -50 ;
		 	 	 	 	 string tmp_yellow1 =  "Yellow" ;
		 	 	 	 	 raise_PropertyChanged (  this ,  new PropertyChangedEventArgs ( tmp_yellow1 )  )  ;
		 	 	 	 }
		 	 	 }
		 	 }
		 }

		 /// <summary>
		 /// Keep these bounds in step with the literals in the Yellow setter, which does not read
		 /// them.
		 /// </summary>
		 public int YellowMin
		 {
		 	 get
		 	 {
		 	 	 return -50 ;
		 	 }
		 }

		 public int YellowMax
		 {
		 	 get
		 	 {
		 	 	 return  50 ;
		 	 }
		 }

		 public unsafe int Magenta
		 {
		 	 get
		 	 {
		 	 	 return _ymcd->magenta ;
		 	 }
		 	 set
		 	 {
		 	 	 var tmp_sa =  _ymcd  ;
		 	 	 // Same rule as Yellow: compare the raw input, then clamp to -50..50 and notify.
		 	 	 if ( tmp_sa->magenta != value )
		 	 	 {
		 	 	 	 if ( -50 <= value )
		 	 	 	 {
		 	 	 	 	 if ( value <=  50 )
		 	 	 	 	 {
		 	 	 	 	 	 tmp_sa->magenta  = value ;
		 	 	 	 	 	 string tmp_sb =  "Magenta" ;
		 	 	 	 	 	 raise_PropertyChanged (  this ,  new PropertyChangedEventArgs ( tmp_sb )  )  ;
		 	 	 	 	 }
		 	 	 	 	 else
		 	 	 	 	 {
		 	 	 	 	 	 tmp_sa->magenta  = 50 ;
		 	 	 	 	 	 string tmp_magenta2 =  "Magenta" ;
		 	 	 	 	 	 raise_PropertyChanged (  this ,  new PropertyChangedEventArgs ( tmp_magenta2 )  )  ;
		 	 	 	 	 }
		 	 	 	 }
		 	 	 	 else
		 	 	 	 {
		 	 	 	 	 tmp_sa->magenta  = -50 ;
		 	 	 	 	 string tmp_magenta1 =  "Magenta" ;
		 	 	 	 	 raise_PropertyChanged (  this ,  new PropertyChangedEventArgs ( tmp_magenta1 )  )  ;
		 	 	 	 }
		 	 	 }
		 	 }
		 }

		 public int MagentaMin
		 {
		 	 get
		 	 {
		 	 	 return -50 ;
		 	 }
		 }

		 public int MagentaMax
		 {
		 	 get
		 	 {
		 	 	 return  50 ;
		 	 }
		 }

		 public unsafe int Cyan
		 {
		 	 get
		 	 {
		 	 	 return _ymcd->cyan ;
		 	 }
		 	 set
		 	 {
		 	 	 var tmp_sa =  _ymcd  ;
		 	 	 // Cyan follows the Yellow pattern exactly; only the field and the event name
		 	 	 // differ.
		 	 	 if ( tmp_sa->cyan != value )
		 	 	 {
		 	 	 	 if ( -50 <= value )
		 	 	 	 {
		 	 	 	 	 if ( value <=  50 )
		 	 	 	 	 {
		 	 	 	 	 	 tmp_sa->cyan  = value ;
		 	 	 	 	 	 string tmp_sb =  "Cyan" ;
		 	 	 	 	 	 raise_PropertyChanged (  this ,  new PropertyChangedEventArgs ( tmp_sb )  )  ;
		 	 	 	 	 }
		 	 	 	 	 else
		 	 	 	 	 {
		 	 	 	 	 	 tmp_sa->cyan  = 50 ;
		 	 	 	 	 	 string tmp_cyan2 =  "Cyan" ;
		 	 	 	 	 	 raise_PropertyChanged (  this ,  new PropertyChangedEventArgs ( tmp_cyan2 )  )  ;
		 	 	 	 	 }
		 	 	 	 }
		 	 	 	 else
		 	 	 	 {
		 	 	 	 	 tmp_sa->cyan  = -50 ;
		 	 	 	 	 string tmp_cyan1 =  "Cyan" ;
		 	 	 	 	 raise_PropertyChanged (  this ,  new PropertyChangedEventArgs ( tmp_cyan1 )  )  ;
		 	 	 	 }
		 	 	 }
		 	 }
		 }

		 public int CyanMin
		 {
		 	 get
		 	 {
		 	 	 return -50 ;
		 	 }
		 }

		 public int CyanMax
		 {
		 	 get
		 	 {
		 	 	 return  50 ;
		 	 }
		 }

		 public unsafe int Density
		 {
		 	 get
		 	 {
		 	 	 return _ymcd->density ;
		 	 }
		 	 set
		 	 {
		 	 	 var tmp_sa =  _ymcd  ;
		 	 	 // Density has a wider range. Setting 100 stores 70, -90 stores -70, and setting
		 	 	 // 100 while the value is already 70 still notifies.
		 	 	 if ( tmp_sa->density != value )
		 	 	 {
		 	 	 	 if ( -70 <= value )
		 	 	 	 {
		 	 	 	 	 if ( value <=  70 )
		 	 	 	 	 {
		 	 	 	 	 	 tmp_sa->density  = value ;
		 	 	 	 	 	 string tmp_sb =  "Density" ;
		 	 	 	 	 	 raise_PropertyChanged (  this ,  new PropertyChangedEventArgs ( tmp_sb )  )  ;
		 	 	 	 	 }
		 	 	 	 	 else
		 	 	 	 	 {
		 	 	 	 	 	 tmp_sa->density  = 70 ;
		 	 	 	 	 	 string tmp_density2 =  "Density" ;
		 	 	 	 	 	 raise_PropertyChanged (  this ,  new PropertyChangedEventArgs ( tmp_density2 )  )  ;
		 	 	 	 	 }
		 	 	 	 }
		 	 	 	 else
		 	 	 	 {
		 	 	 	 	 tmp_sa->density  = -70 ;
		 	 	 	 	 string tmp_density1 =  "Density" ;
		 	 	 	 	 raise_PropertyChanged (  this ,  new PropertyChangedEventArgs ( tmp_density1 )  )  ;
		 	 	 	 }
		 	 	 }
		 	 }
		 }

		 /// <summary>
		 /// Keep these bounds in step with the literals in the Density setter, which does not read
		 /// them.
		 /// </summary>
		 public int DensityMin
		 {
		 	 get
		 	 {
		 	 	 return -70 ;
		 	 }
		 }

		 public int DensityMax
		 {
		 	 get
		 	 {
		 	 	 return  70 ;
		 	 }
		 }
		 
		 public virtual event PropertyChangedEventHandler PropertyChanged ;

		 /// <summary>
		 /// Copies the delegate to a local so that a handler removed between the null check and the
		 /// call cannot turn the invoke into a null dereference.
		 /// </summary>
		 protected virtual void raise_PropertyChanged ( object sender ,  PropertyChangedEventArgs e )
		 {
		 	 PropertyChangedEventHandler tempSubscribers ;
		 	 tempSubscribers  = PropertyChanged ;
		 	 if ( tempSubscribers != null )
		 	 {
		 	 	 tempSubscribers.Invoke (  sender ,  e  )  ;
		 	 }
		 }


		 /// <summary>
		 /// Raises PropertyChanged for any name without changing the record, so bound consumers
		 /// re-read the current values.
		 /// </summary>
		 public void OnPropertyChanged ( string propertyName )
		 {
		 	 raise_PropertyChanged (  this ,  new PropertyChangedEventArgs ( propertyName )  )  ;
		 }

		 private void OnParamChanged ( object in_sender ,  PropertyChangedEventArgs in_e )
		 {
		 }
	}


}
