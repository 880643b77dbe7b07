/*
 * Overrides the journal, character-mapping, page-mode, output-id and power properties of the POS
 * printer base class. Every get and set writes a trace entry through Logput, and any
 * PosControlException raised inside the try is logged at Fatal level with its error code name,
 * numeric value and extended code, then rethrown. Most accessors defer to the base implementation.
 * The JrnLineSpacing setter instead calls InvalidProperties, and the MapMode setter hands off to
 * DoMapMode. The page-mode position setters check the value against the current print direction
 * and print area, then write a private PrinterProperties field through reflection, so direction
 * and area need to be set before positions. Changing the area, or setting the station to None, can
 * reset positions to zero.
 */
using System;
using System.Drawing;
using System.Reflection;

using Microsoft.PointOfService;
using Microsoft.PointOfService.BaseServiceObjects;

namespace DALRATIX
{
	public abstract partial class POSPrinterCommon : PosPrinterBase
	{
		private const string ClassName = nameof(POSPrinterCommon);
		#region Public Properties

		#region JrnLineSpacing (readwrite)

		/// <summary>
		/// Every getter in this region follows the same pattern. The base value is read once inside
		/// the try so that it can be logged, then read again for the return outside the try.
		/// </summary>
		public override int JrnLineSpacing
		{
			get
			{
				try
				{
					// A PosControlException thrown by the base getter while the trace line is
					// built is caught below. For example, a code named Illegal is logged as
					// "ErrorCode:Illegal(n),Extended:x", where n is its numeric value. If
					// Enum.GetName finds no name it returns null, which concatenates as an empty
					// string.
					Logput(PriraVex.TraceLogLevel.All,"DALRATIX.dll","POSPrinterCommon","JrnLineSpacing","Get:" + base.JrnLineSpacing);
				}
				catch (PosControlException exc)
				{
					Logput(PriraVex.TraceLogLevel.Fatal,"DALRATIX.dll","POSPrinterCommon","JrnLineSpacing","" +
						"ErrorCode:" + Enum.GetName(typeof(ErrorCode),exc.ErrorCode) + "(" + (int)exc.ErrorCode + ")" +
						",Extended:" + exc.ErrorCodeExtended
						);
					throw exc;
				}
				return base.JrnLineSpacing;
			}
			// The incoming value is only logged here. It is then passed to neither the base
			// property nor any field in this accessor, and what happens next is left to
			// InvalidProperties.
			set{
				try
				{
					Logput(PriraVex.TraceLogLevel.All,"DALRATIX.dll","POSPrinterCommon","JrnLineSpacing","Set:" + value);

					InvalidProperties();
				}
				catch (PosControlException exc)
				{
					Logput(PriraVex.TraceLogLevel.Fatal,"DALRATIX.dll","POSPrinterCommon","JrnLineSpacing","" +
						"ErrorCode:" + Enum.GetName(typeof(ErrorCode),exc.ErrorCode) + "(" + (int)exc.ErrorCode + ")" +
						",Extended:" + exc.ErrorCodeExtended
						);
					throw exc;
				}
			}
		}

		#endregion

		#region JrnLineWidth (read)

		public override int JrnLineWidth
		{
			get
			{
				try
				{
					Logput(PriraVex.TraceLogLevel.All,"DALRATIX.dll","POSPrinterCommon","JrnLineWidth","Get:" + base.JrnLineWidth);
				}
				catch (PosControlException exc)
				{
					Logput(PriraVex.TraceLogLevel.Fatal,"DALRATIX.dll","POSPrinterCommon","JrnLineWidth","" +
						"ErrorCode:" + Enum.GetName(typeof(ErrorCode),exc.ErrorCode) + "(" + (int)exc.ErrorCode + ")" +
						",Extended:" + exc.ErrorCodeExtended
						);
					throw exc;
				}
				return base.JrnLineWidth;
			}
		}

		#endregion

		#region JrnNearEnd (read)

		public override bool JrnNearEnd
		{
			get
			{
				try
				{
					Logput(PriraVex.TraceLogLevel.All,"DALRATIX.dll","POSPrinterCommon","JrnNearEnd","Get:" + base.JrnNearEnd);
				}
				catch (PosControlException exc)
				{
					Logput(PriraVex.TraceLogLevel.Fatal,"DALRATIX.dll","POSPrinterCommon","JrnNearEnd","" +
						"ErrorCode:" + Enum.GetName(typeof(ErrorCode),exc.ErrorCode) + "(" + (int)exc.ErrorCode + ")" +
						",Extended:" + exc.ErrorCodeExtended
						);
					throw exc;
				}
				return base.JrnNearEnd;
			}
		}

		#endregion

		#region MapCharacterSet (readwrite)

		public override bool MapCharacterSet
		{
			get
			{
				try
				{
					Logput(PriraVex.TraceLogLevel.All,"DALRATIX.dll","POSPrinterCommon","MapCharacterSet","Get:" + base.MapCharacterSet);
				}
				catch (PosControlException exc)
				{
					Logput(PriraVex.TraceLogLevel.Fatal,"DALRATIX.dll","POSPrinterCommon","MapCharacterSet","" +
						"ErrorCode:" + Enum.GetName(typeof(ErrorCode),exc.ErrorCode) + "(" + (int)exc.ErrorCode + ")" +
						",Extended:" + exc.ErrorCodeExtended
						);
					throw exc;
				}
				return base.MapCharacterSet;
			}
			set{
				try
				{
					Logput(PriraVex.TraceLogLevel.All,"DALRATIX.dll","POSPrinterCommon","MapCharacterSet","Set:" + value);
					// Assigning through the base setter lets the base class apply its own rules.
					// Any PosControlException it throws is logged and rethrown by the catch below.
					base.MapCharacterSet = value;
				}
				catch (PosControlException exc)
				{
					Logput(PriraVex.TraceLogLevel.Fatal,"DALRATIX.dll","POSPrinterCommon","MapCharacterSet","" +
						"ErrorCode:" + Enum.GetName(typeof(ErrorCode),exc.ErrorCode) + "(" + (int)exc.ErrorCode + ")" +
						",Extended:" + exc.ErrorCodeExtended
						);
					throw exc;
				}
			}
		}

		#endregion

		#region MapMode (readwrite)

		public override Microsoft.PointOfService.MapMode MapMode
		{
			get
			{
				try
				{
					// The trace shows both the enum member name and its integer value, so a value
					// with no named member still appears as "Get:(n)".
					Logput(PriraVex.TraceLogLevel.All,"DALRATIX.dll","POSPrinterCommon","MapMode","Get:" 
						+ Enum.GetName(typeof(Microsoft.PointOfService.MapMode),base.MapMode) + "(" + ((int)base.MapMode) + ")"
					);
				}
				catch (PosControlException exc)
				{
					Logput(PriraVex.TraceLogLevel.Fatal,"DALRATIX.dll","POSPrinterCommon","MapMode","" +
						"ErrorCode:" + Enum.GetName(typeof(ErrorCode),exc.ErrorCode) + "(" + (int)exc.ErrorCode + ")" +
						",Extended:" + exc.ErrorCodeExtended
						);
					throw exc;
				}
				return base.MapMode;
			}
			set{
				try
				{
					Logput(PriraVex.TraceLogLevel.All,"DALRATIX.dll","POSPrinterCommon","MapMode","Set:"  
						+ Enum.GetName(typeof(Microsoft.PointOfService.MapMode),value) + "(" + ((int)value) + ")"
					);
					// The base MapMode setter is not called here; storing and applying the value
					// is left to DoMapMode.
					DoMapMode(value);
				}
				catch (PosControlException exc)
				{
					Logput(PriraVex.TraceLogLevel.Fatal,"DALRATIX.dll","POSPrinterCommon","MapMode","" +
						"ErrorCode:" + Enum.GetName(typeof(ErrorCode),exc.ErrorCode) + "(" + (int)exc.ErrorCode + ")" +
						",Extended:" + exc.ErrorCodeExtended
						);
					throw exc;
				}
			}
		}

		#endregion

		#region OutputId (read)

		public override int OutputId
		{
			get
			{
				try
				{
					Logput(PriraVex.TraceLogLevel.All,"DALRATIX.dll","POSPrinterCommon","OutputId","Get:" + base.OutputId);
				}
				catch (PosControlException exc)
				{
					Logput(PriraVex.TraceLogLevel.Fatal,"DALRATIX.dll","POSPrinterCommon","OutputId","" +
						"ErrorCode:" + Enum.GetName(typeof(ErrorCode),exc.ErrorCode) + "(" + (int)exc.ErrorCode + ")" +
						",Extended:" + exc.ErrorCodeExtended
						);
					throw exc;
				}
				return base.OutputId;
			}
		}

		#endregion

		#region PageModeArea (read)

		public override Point PageModeArea
		{
			get
			{
				try
				{
					Logput(PriraVex.TraceLogLevel.All,"DALRATIX.dll","POSPrinterCommon","PageModeArea","Get:" + base.PageModeArea);
				}
				catch (PosControlException exc)
				{
					Logput(PriraVex.TraceLogLevel.Fatal,"DALRATIX.dll","POSPrinterCommon","PageModeArea","" +
						"ErrorCode:" + Enum.GetName(typeof(ErrorCode),exc.ErrorCode) + "(" + (int)exc.ErrorCode + ")" +
						",Extended:" + exc.ErrorCodeExtended
						);
					throw exc;
				}
				return base.PageModeArea;
			}
		}

		#endregion

		#region PageModeDescriptor (read)

		public override PageModeDescriptors PageModeDescriptor
		{
			get
			{
				try
				{
					Logput(PriraVex.TraceLogLevel.All,"DALRATIX.dll","POSPrinterCommon","PageModeDescriptor","Get:"
						+ Enum.GetName(typeof(PageModeDescriptors),base.PageModeDescriptor) + "(" + ((int)base.PageModeDescriptor) + ")"
					);
				}
				catch (PosControlException exc)
				{
					Logput(PriraVex.TraceLogLevel.Fatal,"DALRATIX.dll","POSPrinterCommon","PageModeDescriptor","" +
						"ErrorCode:" + Enum.GetName(typeof(ErrorCode),exc.ErrorCode) + "(" + (int)exc.ErrorCode + ")" +
						",Extended:" + exc.ErrorCodeExtended
						);
					throw exc;
				}
				return base.PageModeDescriptor;
			}
		}

		#endregion

		#region PageModeHorizontalPosition (readwrite)

		/// <summary>
		/// The getter is a plain logged pass-through. The setter enforces the range itself rather
		/// than relying on the base property.
		/// </summary>
		public override int PageModeHorizontalPosition
		{
			get
			{
				try
				{
					Logput(PriraVex.TraceLogLevel.All,"DALRATIX.dll","POSPrinterCommon","PageModeHorizontalPosition","Get:" + base.PageModeHorizontalPosition);
				}
				catch (PosControlException exc)
				{
					Logput(PriraVex.TraceLogLevel.Fatal,"DALRATIX.dll","POSPrinterCommon","PageModeHorizontalPosition","" +
						"ErrorCode:" + Enum.GetName(typeof(ErrorCode),exc.ErrorCode) + "(" + (int)exc.ErrorCode + ")" +
						",Extended:" + exc.ErrorCodeExtended
						);
					throw exc;
				}
				return base.PageModeHorizontalPosition;
			}
			set{
				try
				{
					Logput(PriraVex.TraceLogLevel.All,"DALRATIX.dll","POSPrinterCommon","PageModeHorizontalPosition","Set:" + value);
					// The object returned by base.Properties is the one whose private field
					// receives the new position at the end of the setter.
					PrinterProperties p = base.Properties;
					int max;
					// For the vertical directions the horizontal axis runs along the print area's
					// height; otherwise it runs along its width. For example, with a
					// LeftToRight-style direction and an area 100 wide, max is 99. Both reads go
					// through this class's overrides, so each is also traced.
					if(PageModePrintDirection==Microsoft.PointOfService.PageModePrintDirection.BottomToTop || PageModePrintDirection==Microsoft.PointOfService.PageModePrintDirection.TopToBottom)
					{
						max = PageModePrintArea.Height-1;
					}
					else
					{
						max = PageModePrintArea.Width-1;
					}
					// Zero is always accepted, even when the area is empty and max is -1. Any
					// other value must lie in 0..max. With max 99, a value of 100 or -1 raises
					// ErrorCode.Illegal, which the catch below logs and rethrows.
					if(value!=0 && (value<0 || value>max ) )
					{
						throw new PosControlException("IDS_INVALID_PROPERTY_VALUE",ErrorCode.Illegal);
					}
					// The value is written straight into the private instance field named
					// "pagemodehorizontalposition" of PrinterProperties, not through its
					// PageModeHorizontalPosition property.
					FieldInfo @field = typeof(PrinterProperties).GetField( "pagemodehorizontalposition",BindingFlags.NonPublic|BindingFlags.Instance );
					@field.SetValue(p,value);
				}
				catch (PosControlException exc)
				{
					Logput(PriraVex.TraceLogLevel.Fatal,"DALRATIX.dll","POSPrinterCommon","PageModeHorizontalPosition","" +
						"ErrorCode:" + Enum.GetName(typeof(ErrorCode),exc.ErrorCode) + "(" + (int)exc.ErrorCode + ")" +
						",Extended:" + exc.ErrorCodeExtended
						);
					throw exc;
				}
			}
		}

		#endregion

		#region PageModePrintArea (readwrite)

		/// <summary>
		/// The setter stores the new area through the base class first. It then clamps the stored
		/// positions against the area as the base now reports it.
		/// </summary>
		public override Rectangle PageModePrintArea
		{
			get
			{
				try
				{
					Logput(PriraVex.TraceLogLevel.All,"DALRATIX.dll","POSPrinterCommon","PageModePrintArea","Get:" + base.PageModePrintArea);
				}
				catch (PosControlException exc)
				{
					Logput(PriraVex.TraceLogLevel.Fatal,"DALRATIX.dll","POSPrinterCommon","PageModePrintArea","" +
						"ErrorCode:" + Enum.GetName(typeof(ErrorCode),exc.ErrorCode) + "(" + (int)exc.ErrorCode + ")" +
						",Extended:" + exc.ErrorCodeExtended
						);
					throw exc;
				}
				return base.PageModePrintArea;
			}
			set{
				try
				{
					Logput(PriraVex.TraceLogLevel.All,"DALRATIX.dll","POSPrinterCommon","PageModePrintArea","Set:" + value);
					{
						base.PageModePrintArea = value;

						// Only the area's width is compared with the horizontal position here,
						// whatever the print direction. For example, an area 50 wide with a
						// horizontal position of 60 gives 49 < 60, so the position is reset to 0.
						if(base.PageModePrintArea.Width-1 < Properties.PageModeHorizontalPosition)
						{
							Properties.PageModeHorizontalPosition = 0;
						}
						// The vertical position is checked against height-1 in the same way. A
						// position exactly at height-1 is kept.
						if(base.PageModePrintArea.Height-1 < Properties.PageModeVerticalPosition)
						{
							Properties.PageModeVerticalPosition = 0;
						}
					}

				}
				catch (PosControlException exc)
				{
					Logput(PriraVex.TraceLogLevel.Fatal,"DALRATIX.dll","POSPrinterCommon","PageModePrintArea","" +
						"ErrorCode:" + Enum.GetName(typeof(ErrorCode),exc.ErrorCode) + "(" + (int)exc.ErrorCode + ")" +
						",Extended:" + exc.ErrorCodeExtended
						);
					throw exc;
				}
			}
		}

		#endregion

		#region PageModePrintDirection (readwrite)

		/// <summary>
		/// The value set here decides which axis of PageModePrintArea bounds each of the two
		/// position setters.
		/// </summary>
		public override PageModePrintDirection PageModePrintDirection
		{
			get
			{
				try
				{
					Logput(PriraVex.TraceLogLevel.All,"DALRATIX.dll","POSPrinterCommon","PageModePrintDirection", "Get:"
						+ Enum.GetName(typeof(PageModePrintDirection),base.PageModePrintDirection) + "(" + ((int)base.PageModePrintDirection) + ")"

					);
				}
				catch (PosControlException exc)
				{
					Logput(PriraVex.TraceLogLevel.Fatal,"DALRATIX.dll","POSPrinterCommon","PageModePrintDirection","" +
						"ErrorCode:" + Enum.GetName(typeof(ErrorCode),exc.ErrorCode) + "(" + (int)exc.ErrorCode + ")" +
						",Extended:" + exc.ErrorCodeExtended
						);
					throw exc;
				}
				return base.PageModePrintDirection;
			}
			set{
				try
				{
					Logput(PriraVex.TraceLogLevel.All,"DALRATIX.dll","POSPrinterCommon","PageModePrintDirection","Set:"
						+ Enum.GetName(typeof(PageModePrintDirection),value) + "(" + ((int)value) + ")"
					);
					base.PageModePrintDirection = value;
				}
				catch (PosControlException exc)
				{
					Logput(PriraVex.TraceLogLevel.Fatal,"DALRATIX.dll","POSPrinterCommon","PageModePrintDirection","" +
						"ErrorCode:" + Enum.GetName(typeof(ErrorCode),exc.ErrorCode) + "(" + (int)exc.ErrorCode + ")" +
						",Extended:" + exc.ErrorCodeExtended
						);
					throw exc;
				}
			}
		}

		#endregion

		#region PageModeStation (readwrite)

		/// <summary>
		/// Setting the station is forwarded to the base class. Choosing None then clears the
		/// page-mode geometry.
		/// </summary>
		public override PrinterStation PageModeStation
		{
			get
			{
				try
				{
					Logput(PriraVex.TraceLogLevel.All,"DALRATIX.dll","POSPrinterCommon","PageModeStation", "Get:" 
						+ Enum.GetName(typeof(PrinterStation),base.PageModeStation) + "(" + ((int)base.PageModeStation) + ")"
					);
				}
				catch (PosControlException exc)
				{
					Logput(PriraVex.TraceLogLevel.Fatal,"DALRATIX.dll","POSPrinterCommon","PageModeStation","" +
						"ErrorCode:" + Enum.GetName(typeof(ErrorCode),exc.ErrorCode) + "(" + (int)exc.ErrorCode + ")" +
						",Extended:" + exc.ErrorCodeExtended
						);
					throw exc;
				}
				return base.PageModeStation;
			}
			set{
				try
				{
					Logput(PriraVex.TraceLogLevel.All,"DALRATIX.dll","POSPrinterCommon","PageModeStation","Set:"  
						+ Enum.GetName(typeof(PrinterStation),value) + "(" + ((int)value) + ")"
					);
					base.PageModeStation = value;
					// The check reads back the base value after the assignment, so the reset runs
					// only if the base class actually stored None. It zeroes the print area and
					// both positions through the base setters, not through this class's validating
					// overrides.
					if(base.PageModeStation == PrinterStation.None)
					{
						base.PageModePrintArea=new Rectangle(0,0,0,0);
						base.PageModeHorizontalPosition=0;
						base.PageModeVerticalPosition=0;
					}
				}
				catch (PosControlException exc)
				{
					Logput(PriraVex.TraceLogLevel.Fatal,"DALRATIX.dll","POSPrinterCommon","PageModeStation","" +
						"ErrorCode:" + Enum.GetName(typeof(ErrorCode),exc.ErrorCode) + "(" + (int)exc.ErrorCode + ")" +
						",Extended:" + exc.ErrorCodeExtended
						);
					throw exc;
				}
			}
		}

		#endregion

		#region PageModeVerticalPosition (readwrite)

		/// <summary>
		/// The getter is a plain logged pass-through. The setter mirrors the horizontal setter with
		/// the axes swapped.
		/// </summary>
		public override int PageModeVerticalPosition
		{
			get
			{
				try
				{
					Logput(PriraVex.TraceLogLevel.All,"DALRATIX.dll","POSPrinterCommon","PageModeVerticalPosition","Get:" + base.PageModeVerticalPosition);
				}
				catch (PosControlException exc)
				{
					Logput(PriraVex.TraceLogLevel.Fatal,"DALRATIX.dll","POSPrinterCommon","PageModeVerticalPosition","" +
						"ErrorCode:" + Enum.GetName(typeof(ErrorCode),exc.ErrorCode) + "(" + (int)exc.ErrorCode + ")" +
						",Extended:" + exc.ErrorCodeExtended
						);
					throw exc;
				}
				return base.PageModeVerticalPosition;
			}
			set{
				try
				{
					Logput(PriraVex.TraceLogLevel.All,"DALRATIX.dll","POSPrinterCommon","PageModeVerticalPosition","Set:" + value);
					PrinterProperties p = base.Properties;
					int max;
					// For the vertical directions the vertical axis runs along the print area's
					// width; otherwise it runs along its height. For example, with TopToBottom and
					// an area 200 wide, max is 199.
					if(PageModePrintDirection==Microsoft.PointOfService.PageModePrintDirection.BottomToTop || PageModePrintDirection==Microsoft.PointOfService.PageModePrintDirection.TopToBottom)
					{
						max = PageModePrintArea.Width-1;
					}
					else
					{
						max = PageModePrintArea.Height-1;
					}
					// As with the horizontal position, zero always passes, and any other value
					// outside 0..max raises ErrorCode.Illegal.
					if(value!=0 && (value<0 || value>max ) )
					{
						throw new PosControlException("IDS_INVALID_PROPERTY_VALUE",ErrorCode.Illegal);
					}
					// The value is stored in the private "pagemodeverticalposition" field of the
					// PrinterProperties object obtained above.
					FieldInfo @field = typeof(PrinterProperties).GetField( "pagemodeverticalposition",BindingFlags.NonPublic|BindingFlags.Instance );
					@field.SetValue(p,value);
				}
				catch (PosControlException exc)
				{
					Logput(PriraVex.TraceLogLevel.Fatal,"DALRATIX.dll","POSPrinterCommon","PageModeVerticalPosition","" +
						"ErrorCode:" + Enum.GetName(typeof(ErrorCode),exc.ErrorCode) + "(" + (int)exc.ErrorCode + ")" +
						",Extended:" + exc.ErrorCodeExtended
						);
					throw exc;
				}
			}
		}

		#endregion

		#region PowerNotify (readwrite)

		/// <summary>
		/// Both accessors log the PowerNotification member name and its integer value. The setter
		/// assigns through the base class, so any rejection comes from the base setter and is
		/// logged before being rethrown.
		/// </summary>
		public override PowerNotification PowerNotify
		{
			get
			{
				try
				{
					Logput(PriraVex.TraceLogLevel.All,"DALRATIX.dll","POSPrinterCommon","PowerNotify", "Get:" 
						+ Enum.GetName(typeof(PowerNotification),base.PowerNotify) + "(" + ((int)base.PowerNotify) + ")"
					);
				}
				catch (PosControlException exc)
				{
					Logput(PriraVex.TraceLogLevel.Fatal,"DALRATIX.dll","POSPrinterCommon","PowerNotify","" +
						"ErrorCode:" + Enum.GetName(typeof(ErrorCode),exc.ErrorCode) + "(" + (int)exc.ErrorCode + ")" +
						",Extended:" + exc.ErrorCodeExtended
						);
					throw exc;
				}
				return base.PowerNotify;
			}
			set{
				try
				{
					Logput(PriraVex.TraceLogLevel.All,"DALRATIX.dll","POSPrinterCommon","PowerNotify","Set:" 
						+ Enum.GetName(typeof(PowerNotification),value) + "(" + ((int)value) + ")"
					);
					base.PowerNotify = value;
				}
				catch (PosControlException exc)
				{
					Logput(PriraVex.TraceLogLevel.Fatal,"DALRATIX.dll","POSPrinterCommon","PowerNotify","" +
						"ErrorCode:" + Enum.GetName(typeof(ErrorCode),exc.ErrorCode) + "(" + (int)exc.ErrorCode + ")" +
						",Extended:" + exc.ErrorCodeExtended
						);
					throw exc;
				}
			}
		}

		#endregion

		#region PowerState (read)

		/// <summary>
		/// The property is read-only here, and its value comes from the base class, logged as a
		/// member name plus an integer.
		/// </summary>
		public override PowerState PowerState
		{
			get
			{
				try
				{
					Logput(PriraVex.TraceLogLevel.All,"DALRATIX.dll","POSPrinterCommon","PowerState", "Get:" 
						+ Enum.GetName(typeof(PowerState),base.PowerState) + "(" + ((int)base.PowerState) + ")"
					);
				}
				catch (PosControlException exc)
				{
					Logput(PriraVex.TraceLogLevel.Fatal,"DALRATIX.dll","POSPrinterCommon","PowerState","" +
						"ErrorCode:" + Enum.GetName(typeof(ErrorCode),exc.ErrorCode) + "(" + (int)exc.ErrorCode + ")" +
						",Extended:" + exc.ErrorCodeExtended
						);
					throw exc;
				}
				return base.PowerState;
			}
		}

		#endregion

		#endregion //Public Properties

	}
}
