#!/usr/bin/env bash
# The Android build's resource step: Debian's aapt numbers the resources under RES and writes R.java;
# this turns it into the C# Resource class (field names keep the files' own casing, as Xamarin.Android does).
# usage: ResourceDesigner.sh RES MANIFEST WORKDIR OUT.cs NAMESPACE
set -euo pipefail
res=$1 manifest=$2 work=$3 out=$4 ns=$5
rm -rf "$work" && mkdir -p "$work/res" "$work/gen"
declare -A names
for f in "$res"/*/*; do
    dir=$(basename "$(dirname "$f")") file=$(basename "$f") lower=$(basename "$f" | tr 'A-Z' 'a-z')
    mkdir -p "$work/res/$dir" && cp "$f" "$work/res/$dir/$lower"
    names["${lower%%.*}"]=${file%%.*}
done
# aapt without the platform's android.jar: the package is all it needs from the manifest
package=$(sed -n 's/.*package="\([^"]*\)".*/\1/p' "$manifest" | head -1)
printf '<manifest xmlns:android="http://schemas.android.com/apk/res/android" package="%s" />\n' "$package" > "$work/AndroidManifest.xml"
aapt package -f -m -J "$work/gen" -M "$work/AndroidManifest.xml" -S "$work/res"
{
    echo "// Generated from R.java by build/ResourceDesigner.sh"
    echo "namespace $ns"
    echo "{"
    echo "    public partial class Resource"
    echo "    {"
    while read -r line; do
        if [[ $line =~ public\ static\ final\ class\ ([a-z]+) ]]; then
            [ -n "${open:-}" ] && echo "        }"
            type=${BASH_REMATCH[1]}; [ "$type" = attr ] && { open=; continue; }
            echo "        public partial class ${type^}"; echo "        {"; open=1
        elif [[ -n "${open:-}" && $line =~ public\ static\ final\ int\ ([a-z0-9_]+)=(0x[0-9a-f]+) ]]; then
            echo "            public const int ${names[${BASH_REMATCH[1]}]:-${BASH_REMATCH[1]}} = ${BASH_REMATCH[2]};"
        fi
    done < <(find "$work/gen" -name R.java -exec cat {} +)
    [ -n "${open:-}" ] && echo "        }"
    echo "    }"
    echo "}"
} > "$out"
