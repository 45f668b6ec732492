/*
 * Keeps int, double, string and bool settings as raw text in a public value field. Setters turn
 * typed input into that text, and getters parse it again on every call. A null or empty string
 * therefore reads back as "not set" from the nullable getters, and as the caller's default from
 * the getters that take one.
 */
using System;

namespace WeldaRa
{
    /// <summary>
    /// value stays null until a setter runs, so a default-constructed ExpInt reads as null from
    /// get().
    /// </summary>
    public class ExpInt
    {
        public string value = null;

        public ExpInt( ) { }

        public ExpInt( int value )
        {
            set( value );
        }

        public void set( string value )
        {
            this.value = value;
        }

        /// <summary>
        /// A null int? turns into "" through ToString, which get() then reads back as null. For
        /// example, set(null) stores "" and get() returns null.
        /// </summary>
        public void set( int? value )
        {
            this.value = value.ToString( );
        }

        /// <summary>
        /// Null and "" both give null. Any other text goes to int.Parse, which throws
        /// FormatException on text such as "abc" or "1.5".
        /// </summary>
        public int? get( )
        {
            if( null == value )
            {
                return null;
            }
            else if( ""  == value )
            {
                return null;
            }
            else
            {
                return int.Parse( value );
            }
        }

        /// <summary>
        /// TryParse returns false for null, "" or non-integer text, so none of these throw. For
        /// example, "abc" with defaultValue 10 returns 10.
        /// </summary>
        public int get( int defaultValue )
        {
            int ret;
            if( int.TryParse( value, out ret ) )
            {
                return ret;
            }
            else
            {
                return defaultValue;
            }
        }
    }
    
    /// <summary>
    /// Uses the same text-backed rules as ExpInt, but parses as double.
    /// </summary>
    public class ExpDouble
    {
        public string value = null;

        public ExpDouble( ) { }

        /// <summary>
        /// Stores the integer's text, so 5 becomes "5" and reads back as 5.0.
        /// </summary>
        public ExpDouble( int value )
        {
            set( value );
        }

        public ExpDouble( double value )
        {
            set( value );
        }

        public void set( string value )
        {
            this.value = value;
        }

        public void set( int? value )
        {
            this.value = value.ToString( );
        }

        public void set( double? value )
        {
            this.value = value.ToString( );
        }

        public double? get( )
        {
            if( null == value )
            {
                return null;
            }
            else if( "" == value )
            {
                return null;
            }
            else
            {
                return double.Parse( value );
            }
        }

        public double get( double defaultValue )
        {
            double ret;
            if( double.TryParse( value, out ret ) )
            {
                return ret;
            }
            else
            {
                return defaultValue;
            }
        }
    }
    
    /// <summary>
    /// The parameterless constructor starts value at "" rather than null.
    /// </summary>
    public class ExpString
    {
        public string value;

        public ExpString( ) { set( "" ); }

        public ExpString( string value )
        {
            set( value );
        }

        public void set( string value )
        {
            this.value = value;
        }
        
        public void set( int value )
        {
            this.value = value.ToString( );
        }
        
        public string get( )
        {
            return value;
        }
    }

    /// <summary>
    /// There is no constructor, so value starts null, and get() reads that as false.
    /// </summary>
    public class ExpBool
    {
        public string value;

        public void set( string value )
        {
            this.value = value;
        }

        public void set( bool value )
        {
            switch( value )
            {
            case false: this.value = "false"; break;
            case true:  this.value = "true";  break;
            default:    this.value = "";      break;
            }
        }

        /// <summary>
        /// Only 0 maps to "false". Every other value, negative ones included, maps to "true".
        /// </summary>
        public void set( int value )
        {
            switch( value )
            {
            case 0:  this.value = "false"; break;
            default: this.value = "true";  break;
            }
        }

        /// <summary>
        /// Returns false for null, for "null" in any letter case, and for "", "0" and exactly
        /// "false". Only "null" is compared ignoring case. Any other text, such as "1" or "yes",
        /// gives true.
        /// </summary>
        public bool get( )
        {
            if( null == value ) return false;
            if( "null" == value.ToLower( ) ) return false;
            if( "" == value ) return false;
            if( "0" == value ) return false;
            if( "false" == value ) return false;

            return true;
        }
    }
}
